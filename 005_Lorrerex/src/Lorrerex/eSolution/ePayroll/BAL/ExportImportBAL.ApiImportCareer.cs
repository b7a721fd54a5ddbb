/*
 * Imports a batch of career progression (EMP_PROS) rows received through the API, then carries
 * each accepted change into the employee, employment, cost centre, termination and miscellaneous
 * tables. Work is done in two passes over the same DataTable. The first pass checks every row's
 * status code and key fields; if any row is marked Fail, the table is returned and nothing is
 * written. The second pass loads the employee's existing career records, decides whether the row
 * may be inserted, updated or deleted, performs the change and runs follow-up updates. Setup
 * values, code lists and company data are loaded once and shared by every row, and each row's
 * outcome is written into its IMPORT_STATUS and IMPORT_MESSAGE columns.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.WebUtil;

#endregion

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class ExportImportBAL : BaseBAL, EpayrollServiceLibrary.IExportImportBAL, IDisposable
    {
        /// <summary>
        /// Returns null when dt is null or has no rows; otherwise it returns dt itself with
        /// IMPORT_STATUS and IMPORT_MESSAGE filled in. The table must carry the columns read below,
        /// and PAY_EFFECTIVE_DATE and PROGRESSION_DATE must convert to dates on every row. A DBNull
        /// or non-date value makes Convert.ToDateTime throw, which ends the whole import.
        /// EXCLUDE_SDF and EXCLUDE_IRAS must hold real bool values because they are cast directly.
        /// </summary>
        private DataTable ApiProcessImportCareer(ref DataTable dt, string UserID, DbConnect DbConn, AccessToken acc)
        {
            if (dt != null && dt.Rows.Count > 0)
            {
                // Shares the caller's connection and is used in the second pass to regenerate the
                // employee service summary after career changes.
                EmployeeBAL objBal = new EmployeeBAL(DbConn);

                #region "fields"

                // The DAL objects below are created once per call and reused for every row, so
                // they hold no per-row state that this method depends on.
                Lorrerex.eSolution.ePayroll.DAL.CodeDAL objCodeDAL = new Lorrerex.eSolution.ePayroll.DAL.CodeDAL();
                Lorrerex.eSolution.ePayroll.DAL.SQLDAL objSqlDAL = new Lorrerex.eSolution.ePayroll.DAL.SQLDAL();
                Lorrerex.eSolution.ePayroll.DAL.ESETUP0DAL objeset0DAL = new Lorrerex.eSolution.ePayroll.DAL.ESETUP0DAL();

                Lorrerex.eSolution.ePayroll.DAL.EmployeeDAL objEmpDAL = new Lorrerex.eSolution.ePayroll.DAL.EmployeeDAL();
                Lorrerex.eSolution.ePayroll.DAL.PayGroupMasterDAL objPaygroupMasterDAL = new Lorrerex.eSolution.ePayroll.DAL.PayGroupMasterDAL();
                Lorrerex.eSolution.ePayroll.DAL.EmployeeDAL _dalemp = new Lorrerex.eSolution.ePayroll.DAL.EmployeeDAL();
                Lorrerex.eSolution.ePayroll.DAL.CompanyDAL _dalComp = new Lorrerex.eSolution.ePayroll.DAL.CompanyDAL();
                Lorrerex.eSolution.ePayroll.DAL.ImportModuleDAL importModuleDAL = new Lorrerex.eSolution.ePayroll.DAL.ImportModuleDAL();
                Lorrerex.eSolution.ePayroll.DAL.EmploymentDAL dalemt = new Lorrerex.eSolution.ePayroll.DAL.EmploymentDAL();
                Lorrerex.eSolution.ePayroll.DAL.EmpMiscDAL dalEmpMisc = new Lorrerex.eSolution.ePayroll.DAL.EmpMiscDAL();
                // Read as a string and converted to an int only when the joining-record setup
                // runs; a blank value is passed on as 0.
                string nolowericl = objeset0DAL.GetValueByParameterAndCategory("ePayroll", "no_autolower_emailadd", DbConn);

                // Passed unchanged to ApiImportEmployeeOthersTable during the FJOIN/FSTART setup.
                string sequenceOfName = objeset0DAL.GetValueByParameterAndCategory("ePayroll", "seq_of_name", DbConn);
                // Used as PROJECT_START_YEAR for new joiners; a blank value falls back to 2010
                // below, and a non-numeric value makes Convert.ToInt16 throw.
                string entryStartYear = objeset0DAL.GetValueByParameterAndCategory("ePayroll", "ent_start_year", DbConn);

                // The password setting is copied as-is onto the module object, while the payslip
                // setting becomes true only when it equals "1".
                string entityPwdEncrypt = objeset0DAL.GetValueByParameterAndCategory("System", "pwd_encrypt", DbConn);
                string entityEncryptEPayslip = objeset0DAL.GetValueByParameterAndCategory("ePayroll", "encrypt_epayslip", DbConn);

                // When this equals "1", confirm-on dates computed for a new joiner are reset to
                // the default DateTime after the other dates are set.
                string donotAutofillLogic = objeset0DAL.GetValueByParameterAndCategory("ePayroll", "donot_autofill_confirmation_on", DbConn);
                // Category codes separated by ',' with no leading or trailing quote. The loaded
                // table is searched with CATEGORY='PRO' for DELETE rows and is passed whole to the
                // validator for NEW and UPDATE rows.
                string catListString = "PRO','DEP','CAT','OCU','CST','SEC','CLS','JOB','DIV','TER','TEN";
                DataTable allCodes = objCodeDAL.LoadAllCode(catListString, DbConn);
                BO.Company company = new BO.Company();
                // Only the country code is set on this Company, so compTable holds the code and
                // name list for that country and is handed to the validator.
                company.CompanyCountry.Country.Code = "SINGAPORE";
                DataTable compTable = _dalComp.LoadCodeandNamebyCountryCode(company, DbConn);

                // These columns are left out of the SQL generated for EMP_PROS. Most of them are
                // written to other tables by separate calls further down, such as the confirmation
                // dates, probation, CPF reference, termination fields and the SDF and IRAS flags.
                string[] colNotToIncludeInUpdate = { "RECORD_STATUS", "IMPORT_STATUS", "IMPORT_MESSAGE", "PERIOD",
                                                 "EMPLOYER_CPF_REF", "LAST_PAYMENT_DATE", "PROBATION_PRD", "CONFIRM_DUE_DATE", "CONFIRM_ON_DATE",
                                     "FESTIVAL_ADVANCE","TENURE_SERV","REASON_TERMINATE_CODE","EXCLUDE_SDF","EXCLUDE_IRAS"};

                #endregion


                // Any exception from any row is rethrown and ends the import. Rows handled before
                // it keep the changes their calls already made.
                try
                {
                    // Set by any first-pass failure. One failed row is enough to stop the second
                    // pass for the entire table.
                    bool isAnyError = false;

                    // Used only as the row number in DELETE messages and passed to the validator.
                    // It advances only for rows that pass, so after a failed row the printed
                    // number is lower than the row's position in dt.
                    int counter = 0;
                    // First pass: validation only. Apart from the status columns, nothing is
                    // written to the database or to the row.
                    foreach (DataRow row in dt.Rows)
                    {
                        // Upper-casing lets "new", "Update" and similar spellings pass the status
                        // checks below.
                        string excelStatus = row["RECORD_STATUS"].ToString().Trim().ToUpper();
                        string excelEmpNo = row["EMP_NO"].ToString().Trim();
                        string excelCode = row["CODE"].ToString().Trim();
                        // Both dates are converted before the status is checked, so a missing date
                        // throws even on a row whose status is invalid. They are formatted as
                        // yyyy-MM-dd, for example a value in month 7 gives "...-07-..".
                        string excelPayEffectiveDate = Convert.ToDateTime(row["PAY_EFFECTIVE_DATE"]).ToString("yyyy-MM-dd");
                        string excelProgressionDate = Convert.ToDateTime(row["PROGRESSION_DATE"]).ToString("yyyy-MM-dd");
                        #region "check status codes before sql check"
                        // A blank status is reported and the row is not counted.
                        if (excelStatus == "")
                        {
                            row["IMPORT_STATUS"] = "Fail";
                            row["IMPORT_MESSAGE"] = "Status code cannot blank.";
                            isAnyError = true;
                        }
                        else if (excelStatus != "NEW"
                            && excelStatus != "UPDATE"
                            && excelStatus != "DELETE")
                        {
                            // Only NEW, UPDATE and DELETE are accepted; any other value fails
                            // here.
                            row["IMPORT_STATUS"] = "Fail";
                            row["IMPORT_MESSAGE"] = "Invalid status code.";
                            isAnyError = true;
                        }
                        else
                        {
                            // NEW and UPDATE rows are checked by ApiValidateImportCareer, which
                            // marks the row itself. The result is read back from IMPORT_STATUS
                            // rather than from a return value.
                            if (excelStatus == "NEW"
                                || excelStatus == "UPDATE")
                            {
                                // The validator receives the whole table, the loaded code and
                                // company tables, and the current counter for its messages.
                                ApiValidateImportCareer(dt, row, allCodes, compTable, "SINGAPORE", counter, DbConn);
                                // Only the exact text "Fail" counts as a failure; any other value
                                // lets the row through.
                                if (row["IMPORT_STATUS"].ToString() == "Fail")
                                {
                                    isAnyError = true;
                                    // Skips counter++, so the failed row does not advance the row
                                    // number.
                                    continue;
                                }
                            }
                            else if (excelStatus == "DELETE")
                            {
                                // DELETE rows are checked here instead of by the validator. The
                                // else-if chain reports only the first of the key-field problems.
                                // The progression code lookup is then appended on its own, so a
                                // blank employee number plus an unknown code gives two lines.
                                string serrmesg = string.Empty;
                                // A date whose year is below 1900, such as DateTime.MinValue in
                                // year 1, is treated as invalid.
                                if (excelEmpNo == string.Empty)
                                    serrmesg = serrmesg + "Row number: " + counter.ToString() + "- Employee's Number cannot blank.\r\n";
                                else if (excelCode == string.Empty)
                                    serrmesg = serrmesg + "Row number: " + counter.ToString() + "- Progression Code cannot blank.\r\n";
                                else if (excelProgressionDate == string.Empty || Convert.ToDateTime(excelProgressionDate).Year < 1900)
                                    serrmesg = serrmesg + "Row number: " + counter.ToString() + "- Invalid Progression Date.\r\n";
                                else if (excelPayEffectiveDate == string.Empty || Convert.ToDateTime(excelPayEffectiveDate).Year < 1900)
                                    serrmesg = serrmesg + "Row number: " + counter.ToString() + "- Invalid Pay Effective Date.\r\n";

                                // Runs only when a code was supplied, so a blank code is reported
                                // once by the chain above and not again here.
                                if (excelCode != string.Empty)
                                {
                                    // DataTable.Select filter expression. Single quotes in the
                                    // code are doubled so that a value such as O'X stays inside
                                    // the string literal.
                                    DataRow[] resultTryGetCode = allCodes.Select("CODE='" + excelCode.Replace("'", "''") + "' AND CATEGORY='PRO'");
                                    if (resultTryGetCode == null || resultTryGetCode.Length == 0)
                                        serrmesg = serrmesg + "Row number: " + counter.ToString() + "Progression code not found (" + excelCode + ") in Code setup.\r\n";
                                }

                                // Any collected message fails the row and skips counter++.
                                if (serrmesg != string.Empty)
                                {
                                    row["IMPORT_STATUS"] = "Fail";
                                    row["IMPORT_MESSAGE"] = serrmesg;
                                    isAnyError = true;
                                    continue;
                                }
                            }
                            // Reached only by rows that passed every check above.
                            counter++;
                        }
                        #endregion
                    }

                    // All-or-nothing validation: with one bad row, the caller gets the table back
                    // with the failures marked and no row applied.
                    if (isAnyError)
                    {
                        return dt;
                    }

                    // Second pass: each row is applied in table order, so an earlier row's insert
                    // or delete changes what a later row for the same employee finds in dtEmpPros.
                    foreach (DataRow row in dt.Rows)
                    {
                        #region "preprocess and populate fields"
                        // "TERM" is rewritten to "RESIGNED" in the row itself. The SQL built from
                        // the row, the audit entries and the termination branch below all see
                        // RESIGNED.
                        row["CODE"] = row["CODE"].ToString().Trim() == "TERM" ? "RESIGNED" : row["CODE"].ToString().Trim();
                        // A blank grade is stored as "NONE" in the row before it is copied into
                        // SQL and onto the employee.
                        row["GRADE"] = row["GRADE"].ToString().Trim() == string.Empty ? "NONE" : row["GRADE"].ToString().Trim();
                        // Becomes true only when an existing EMP_PROS record matches this row,
                        // either on code and both dates or, for FJOIN and FSTART, on any joining
                        // record.
                        bool isFoundOldRecords = false;


                        // Receives the error text from
                        // ConstructSqlStatementFromDataRowAndInsertUpdate, which becomes
                        // IMPORT_MESSAGE when that call reports failure.
                        string checksum = string.Empty;
                        //get columns from datatable, to prevent invalid cols in excel.
                        var columns = dt.Columns;

                        // Column and value pairs keyed by the same index that identify the
                        // EMP_PROS row for the generated SQL. Only indexes 0 to 3 are filled
                        // below.
                        string[] whereColArray = new string[5];
                        string[] whereValArray = new string[5];
                        #endregion
                        #region; "validate logic"
                        // validate logic - START

                        //get whether can update confirm on and confirm due, if last record has no record, fill this new record.

                        bool canUpdateConfirmOn = false;
                        // Mode comes from the status column again, upper-cased as in the first
                        // pass, so it matches the checks that passed.
                        string empNo = row["EMP_NO"].ToString().Trim();
                        string empMode = row["RECORD_STATUS"].ToString().Trim().ToUpper();
                        // Confirmation dates stay strings here. They may be blank, and the later
                        // checks decide whether to use them.
                        string confirmOn = row["CONFIRM_ON_DATE"].ToString().Trim();
                        string confirmDue = row["CONFIRM_DUE_DATE"].ToString().Trim();
                        string probationPeriod = row["PROBATION_PRD"].ToString().Trim().Trim();
                        string cpfNumber = row["EMPLOYER_CPF_REF"].ToString().Trim();
                        // Read here but used only through the row in the termination branches.
                        string lastPaymentDate = row["LAST_PAYMENT_DATE"].ToString().Trim();

                        // Already trimmed and mapped from TERM to RESIGNED above.
                        string code = row["CODE"].ToString().Trim();
                        // Re-derived in the same yyyy-MM-dd form used for the key and the
                        // DataTable filters.
                        string payDate = Convert.ToDateTime(row["PAY_EFFECTIVE_DATE"]).ToString("yyyy-MM-dd");
                        string progDate = Convert.ToDateTime(row["PROGRESSION_DATE"]).ToString("yyyy-MM-dd");

                        // Both values are applied after the mode-specific work, whatever the mode,
                        // whenever they are non-blank.
                        string festivalAdvance = row["FESTIVAL_ADVANCE"].ToString().Trim();
                        string tenureServ = row["TENURE_SERV"].ToString().Trim();

                        // A direct unboxing cast: DBNull or a non-bool column type throws
                        // InvalidCastException.
                        bool excludeSDF = (bool)row["EXCLUDE_SDF"];
                        bool excludeIR21 = (bool)row["EXCLUDE_IRAS"];
                        // A blank or non-positive probation period, for example "0", is replaced
                        // by the DEFAULT profile's PROBATION_PRD. If that profile is missing, the
                        // original text is kept. A non-numeric value makes Convert.ToDecimal
                        // throw.
                        if (probationPeriod == string.Empty || (Convert.ToDecimal(probationPeriod) <= 0))
                        {
                            // The default profile is loaded again for every row that needs it
                            // rather than once per call.
                            PayPara1DAL payPara1DAL = new PayPara1DAL();
                            Profile profile = new Profile();
                            profile.Code = "DEFAULT";
                            DataTable dtDefaultProfile = payPara1DAL.LoadAllProfileByProfileCode(profile, DbConn);
                            if (dtDefaultProfile != null && dtDefaultProfile.Rows.Count > 0)
                            {
                                DataRow drDefaultProfile = dtDefaultProfile.Rows[0];
                                probationPeriod = drDefaultProfile["PROBATION_PRD"].ToString();
                            }
                        }

                        // Key columns for EMP_PROS: employee, progression code, progression date
                        // and pay effective date.
                        whereColArray[0] = "EMP_NO";
                        whereColArray[1] = "CODE";
                        whereColArray[2] = "PROGRESSION_DATE";
                        whereColArray[3] = "PAY_EFFECTIVE_DATE";

                        // Values are in the same order as the column names above: index 1 is the
                        // code, 2 the progression date and 3 the pay effective date, and later
                        // branches refer to them by these indexes.
                        whereValArray[0] = empNo;
                        whereValArray[1] = code;
                        whereValArray[2] = progDate;
                        whereValArray[3] = payDate;

                        // The same four key fields as a typed key. It is used to load the
                        // employee's records, to create the new record and as the date for service
                        // generation.
                        BO.EMPPROS_KEY key = new EMPPROS_KEY();
                        key.EMP_NO = empNo;
                        key.PAY_EFFECTIVE_DATE = Convert.ToDateTime(payDate);
                        key.PROGRESSION_DATE = Convert.ToDateTime(progDate);
                        key.CODE = code;

                        // Upper-cased so they compare directly with the upper-cased old values
                        // when deciding whether to regenerate the cost centre allocation.
                        string cc = row["COST_CENTRE"].ToString().Trim().ToUpper();
                        string dept = row["DEPARTMENT"].ToString().Trim().ToUpper();

                        // Stays 0 when no existing record matches. That 0 is then used as the
                        // CAREERID search value for the audit.
                        int existingCareerID = 0;
                        string oldcc = string.Empty;
                        string oldpt = string.Empty;

                        // All career records for the employee. The code treats Rows[0] as the
                        // latest record, so the order of the returned rows decides which record
                        // counts as last.
                        DataTable dtEmpPros = importModuleDAL.LOAD_ALL_EMP_PROS_BY_EMPNO(key, DbConn, "");
                        DataTable dtSearchResult = new DataTable();

                        //if previous rows exist
                        if (dtEmpPros != null && dtEmpPros.Rows.Count > 0)
                        {
                            DataRow[] result = null;
                            // Joining codes are matched on code alone, so any existing FJOIN or
                            // FSTART counts as a match whatever its dates.
                            if (code == "FJOIN" || code == "FSTART")
                            {
                                //filter foundresult
                                result = dtEmpPros.Select("CODE = 'FSTART' OR CODE = 'FJOIN'");
                            }
                            else
                            {
                                // Other codes must match both dates and the code exactly. The
                                // dates are compared as yyyy-MM-dd strings inside the filter
                                // expression.
                                result = dtEmpPros.Select("PAY_EFFECTIVE_DATE = '" + whereValArray[3] + "'AND PROGRESSION_DATE = '" + whereValArray[2] + "'AND CODE = '" + whereValArray[1].Replace("'", "''") + "'");
                            }

                            if (result != null && result.Length != 0)
                            {
                                // Clone copies only the schema, and ImportRow then copies each
                                // match, giving a table that holds only the matching records.
                                dtSearchResult = dtEmpPros.Clone();
                                foreach (DataRow r in result)
                                {
                                    dtSearchResult.ImportRow(r);
                                }
                            }
                            //if search found
                            if (dtSearchResult != null && dtSearchResult.Rows.Count > 0)
                            {
                                // When several records match, only the first supplies the CAREERID
                                // and the old cost centre and department.
                                isFoundOldRecords = true;
                                existingCareerID = Convert.ToInt32(dtSearchResult.Rows[0]["CAREERID"]);
                                oldcc = dtSearchResult.Rows[0]["COST_CENTRE"].ToString().Trim().ToUpper();
                                oldpt = dtSearchResult.Rows[0]["DEPARTMENT"].ToString().Trim().ToUpper();
                            }


                            // A delete must match an existing record, and that record must be
                            // Rows[0]. For example, with CAREERIDs 12 (Rows[0]) and 8, deleting
                            // the record with id 8 fails.
                            if (empMode == "DELETE")
                            {
                                if (!isFoundOldRecords)
                                {
                                    row["IMPORT_STATUS"] = "Fail";
                                    row["IMPORT_MESSAGE"] = "Delete Fail: Career record not found. Please check progression date, pay effective date and code. Employee No: " + empNo;
                                    continue;
                                }
                                // Comparing CAREERIDs rather than rows means only the latest
                                // record can be removed.
                                if (existingCareerID != Convert.ToInt32(dtEmpPros.Rows[0]["CAREERID"]))
                                {
                                    row["IMPORT_STATUS"] = "Fail";
                                    row["IMPORT_MESSAGE"] = "Cannot not delete middle record:" + empNo;
                                    continue;
                                }
                            }

                            if (empMode == "UPDATE")
                            {
                                // Confirmation, CPF and code updates below are allowed only when
                                // the record being updated is the latest one.
                                if (existingCareerID == Convert.ToInt32(dtEmpPros.Rows[0]["CAREERID"]))
                                {
                                    //update is last record.
                                    canUpdateConfirmOn = true;
                                }
                            }
                            // For NEW rows, the old cost centre and department always come from
                            // the latest record, replacing any values from a matching record. This
                            // is what the cost centre change check compares against.
                            if (empMode == "NEW")
                            {
                                // Values from the latest record decide how the new row relates to
                                // it.
                                oldcc = dtEmpPros.Rows[0]["COST_CENTRE"].ToString().Trim().ToUpper();
                                oldpt = dtEmpPros.Rows[0]["DEPARTMENT"].ToString().Trim().ToUpper();
                                string oldpd = Convert.ToDateTime(dtEmpPros.Rows[0]["PAY_EFFECTIVE_DATE"]).ToString("yyyy-MM-dd");
                                string oldpr = Convert.ToDateTime(dtEmpPros.Rows[0]["PROGRESSION_DATE"]).ToString("yyyy-MM-dd");
                                string oldcode = dtEmpPros.Rows[0]["CODE"].ToString().Trim().ToUpper();
                                //reject if manually in database
                                if (Convert.ToDateTime(whereValArray[3]) > Convert.ToDateTime(oldpd))
                                    canUpdateConfirmOn = true;
                                //if identical to last record throw error
                                else if ((Convert.ToDateTime(whereValArray[3]) == Convert.ToDateTime(oldpd) && Convert.ToDateTime(whereValArray[2]) == Convert.ToDateTime(oldpr) && oldcode == whereValArray[1].ToUpper()))
                                {
                                    // Fails with continue, so none of the follow-up updates at the
                                    // end of the loop run for this row.
                                    row["IMPORT_STATUS"] = "Fail";
                                    row["IMPORT_MESSAGE"] = "Duplicate record found:" + empNo;
                                    continue;
                                }
                            }
                        }
                        else
                        {
                            // With no existing records, the row is treated as the employee's first
                            // career record and may set confirmation details, but only if it is a
                            // joining record.
                            canUpdateConfirmOn = true;
                            //new employee or employee with no career. check if first record is FJOIN
                            if (!(whereValArray[1].ToString() == "FJOIN") && !(whereValArray[1] == "FSTART"))
                            {
                                // The first career record for an employee must be FJOIN or FSTART;
                                // anything else fails before any write.
                                row["IMPORT_STATUS"] = "Fail";
                                row["IMPORT_MESSAGE"] = "Progression code must be FJOIN or FSTART for first record:" + empNo;
                                continue;
                            }
                        }
                        #endregion


                        #region "insert,update,or delete import"
                        //create list of inner join keys
                        List<BO.Search> searchInnerjoinList = new List<Search>();
                        // A single CAREERID key passed to UpdateAuditCaptureByRow so that the
                        // audit compares against the matched record. It is "0" when no record
                        // matched.
                        Search searchInnerJoin = new Search();
                        searchInnerJoin.SearchType = "CAREERID";
                        searchInnerJoin.SearchParam = existingCareerID.ToString();
                        searchInnerjoinList.Add(searchInnerJoin);



                        // Insert branch.
                        if (empMode == "NEW")
                        {
                            // A NEW row whose key already exists, or a joining code when a joining
                            // record already exists, is marked Fail without continue. The shared
                            // updates at the end of the loop still run for it.
                            if (isFoundOldRecords == true)
                            {
                                row["IMPORT_STATUS"] = "Fail";
                                row["IMPORT_MESSAGE"] = "Career Data already exist:" + empNo;
                            }
                            else
                            {
                                // An audit line for the employee number is written before the
                                // insert is attempted. It is written again, together with the code
                                // and date lines, once the insert succeeds.
                                InserAndDeleteAuditCaputreByLine("API", true, empNo, "EMP_PROS", "EMP_NO", "", "", empNo, "", DbConn, UserID);
                                bool success;
                                // When the employee already has records, the latest record and the
                                // new key are passed to InsertEmpProsLastRecord. The 'U' statement
                                // that follows is keyed on the same four columns, so this row's
                                // values are written into a record expected to carry the new key
                                // by then.
                                if (dtEmpPros != null && dtEmpPros.Rows.Count > 0)
                                {
                                    DataRow drEmp = dtEmpPros.Rows[0];
                                    int careerID = 0;
                                    PHeader pheader = new PHeader();
                                    InsertEmpProsLastRecord(key, drEmp, pheader, importModuleDAL, ref careerID);
                                    success = ConstructSqlStatementFromDataRowAndInsertUpdate(ref checksum, columns, 'U', "EMP_PROS", whereColArray, whereValArray, colNotToIncludeInUpdate, row);
                                }
                                else
                                {
                                    // With no earlier records, the row is inserted directly with
                                    // an 'I' statement built from its columns.
                                    success = ConstructSqlStatementFromDataRowAndInsertUpdate(ref checksum, columns, 'I', "EMP_PROS", whereColArray, whereValArray, colNotToIncludeInUpdate, row);
                                }
                                // A failed statement stores the returned text as the message and
                                // skips every follow-up update for the row.
                                if (!success)
                                {
                                    row["IMPORT_STATUS"] = "Fail";
                                    row["IMPORT_MESSAGE"] = checksum;
                                    continue;
                                }
                                else
                                {
                                    // Success is recorded before the follow-up updates, so a later
                                    // exception in them ends the import without changing this
                                    // message.
                                    row["IMPORT_STATUS"] = "Success";
                                    row["IMPORT_MESSAGE"] = "INSERT - " + empNo;
                                    InserAndDeleteAuditCaputreByLine("API", true, empNo, "EMP_PROS", "EMP_NO", "", "", empNo, "", DbConn, UserID);
                                    InserAndDeleteAuditCaputreByLine("API", true, empNo, "EMP_PROS", "CODE", "", "", whereValArray[1], "", DbConn, UserID);
                                    InserAndDeleteAuditCaputreByLine("API", true, empNo, "EMP_PROS", "PROGRESSION_DATE", "", "", whereValArray[2], "", DbConn, UserID);
                                    InserAndDeleteAuditCaputreByLine("API", true, empNo, "EMP_PROS", "PAY_EFFECTIVE_DATE", "", "", whereValArray[3], "", DbConn, UserID);
                                }
                                #region "new employee setup"
                                //settup other table if needed
                                if (whereValArray[1].ToString() == "FJOIN" || whereValArray[1] == "FSTART")
                                {
                                    // Joining records also set up the employee's related tables
                                    // through ApiImportEmployeeOthersTable, using the settings
                                    // loaded at the start.
                                    BO.ImportModule objModule = new BO.ImportModule();
                                    objModule.EE_OBJ.EMP_NO = empNo;
                                    // A blank setting falls back to 2010.
                                    objModule.PERIOD.PROJECT_START_YEAR = (entryStartYear != string.Empty ? Convert.ToInt16(entryStartYear) : 2010);
                                    // Current year followed by the zero-padded month, for example
                                    // month 3 gives "..03", forming a yyyyMM period.
                                    objModule.PERIOD.Value = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString().PadLeft(2, '0');
                                    objModule.COUNTRY_NAME = "SINGAPORE";
                                    objModule.EE_OBJ.ADDR_COUNTRY = "SINGAPORE";
                                    objModule.EE_OBJ.EMG_COUNTRY = "SINGAPORE";
                                    // Only "1" turns payslip encryption on.
                                    objModule.EE_OBJ.EncryptEpayslip = entityEncryptEPayslip == "1" ? true : false;
                                    objModule.EE_OBJ.PwdEncrypt = entityPwdEncrypt;
                                    objModule.EP_OBJ.CODE = whereValArray[1].ToString();
                                    // Upper-cased copies of the row's tenure and festival values
                                    // for the related-table setup.
                                    objModule.ET_OBJ.TENURE_SERV = row["TENURE_SERV"].ToString().Trim().ToUpper();
                                    objModule.ET_OBJ.FESTIVAL_ADVANCE = row["FESTIVAL_ADVANCE"].ToString().Trim().ToUpper();
                                    // cond1 is true when a usable confirm-on date was supplied,
                                    // and cond2 when a usable confirm-due date was supplied. Blank
                                    // text or a year below 1900 counts as not supplied.
                                    bool cond1 = true;
                                    bool cond2 = true;
                                    if (confirmOn.ToString() == string.Empty || Convert.ToDateTime(confirmOn).Year < 1900)
                                        cond1 = false;
                                    if (confirmDue.ToString() == string.Empty || Convert.ToDateTime(confirmDue).Year < 1900)
                                        cond2 = false;

                                    // When only one date was supplied, it is copied into the
                                    // other, so the block below and the post-insert update see
                                    // both strings filled.
                                    if (!cond1 && cond2)
                                        confirmOn = confirmDue;
                                    if (cond1 && !cond2)
                                        confirmDue = confirmOn;

                                    // Hire and original hire dates are both taken from the pay
                                    // effective date of the joining record.
                                    BO.Employee obje = new BO.Employee();
                                    obje.No = empNo;
                                    obje.Hireddate = Convert.ToDateTime(whereValArray[3].ToString());
                                    obje.OriginalHireddate = Convert.ToDateTime(whereValArray[3].ToString());
                                    obje.Employer_cpf_ref = cpfNumber;
                                    // Converted only when present. A value such as "3.5" makes
                                    // Convert.ToInt32 throw.
                                    if (probationPeriod != string.Empty)
                                        obje.Probation_period = Convert.ToInt32(probationPeriod);

                                    // With no confirmation dates supplied, confirm-on is the pay
                                    // date plus the probation months and confirm-due is one day
                                    // earlier. For example, the 15th with 3 months gives
                                    // confirm-on on the 15th three months later and confirm-due on
                                    // the 14th. An empty probationPeriod makes Convert.ToInt32
                                    // throw here.
                                    if (!cond1 && !cond2 && payDate != string.Empty)
                                    {

                                        obje.Confirm_on_date = Convert.ToDateTime(payDate).AddMonths(Convert.ToInt32(probationPeriod));
                                        obje.Confirm_due_date = obje.Confirm_on_date.AddDays(-1);
                                        obje.Employment.Confirm_on_date = Convert.ToDateTime(payDate).AddMonths(Convert.ToInt32(probationPeriod));
                                        obje.Employment.Confirm_due_date = obje.Confirm_on_date.AddDays(-1);
                                    }
                                    else if (payDate != string.Empty)
                                    {
                                        // At least one date was supplied and confirmOn now holds
                                        // it. Confirm-due is recomputed as one day before
                                        // confirm-on, so a supplied due date on the 10th yields
                                        // confirm-on on the 10th and due on the 9th.
                                        obje.Confirm_on_date = Convert.ToDateTime(confirmOn);
                                        obje.Confirm_due_date = obje.Confirm_on_date.AddDays(-1);
                                        obje.Employment.Confirm_on_date = Convert.ToDateTime(confirmOn);
                                        obje.Employment.Confirm_due_date = obje.Confirm_on_date.AddDays(-1);
                                    }
                                    else
                                    {
                                        // Default DateTime values are written when there is no pay
                                        // date to derive from.
                                        obje.Confirm_on_date = new DateTime();
                                        obje.Confirm_due_date = new DateTime();
                                        obje.Employment.Confirm_on_date = new DateTime();
                                        obje.Employment.Confirm_due_date = new DateTime();
                                    }

                                    // This setting clears only the confirm-on dates; the due dates
                                    // computed above are kept.
                                    if (donotAutofillLogic == "1")
                                    {
                                        obje.Employment.Confirm_on_date = new DateTime();
                                        obje.Confirm_on_date = new DateTime();
                                    }

                                    // Writes the hire and confirmation details before the related
                                    // tables are set up with the cost centre and department codes
                                    // below.
                                    _dalemp.UpdateEmployeeFromCareerApi(obje, DbConn);
                                    objModule.EE_OBJ.COST_CENTRE_CODE = cc;
                                    objModule.EE_OBJ.DEPARTMENT_CODE = dept;
                                    // A blank no_autolower_emailadd setting becomes 0; otherwise
                                    // it must be numeric or Convert.ToInt32 throws.
                                    ApiImportEmployeeOthersTable(objModule,
                                            (nolowericl.Trim() == "" ? 0 : Convert.ToInt32(nolowericl)),
                                            sequenceOfName,
                                            AccessTokenConvert(acc),
                                            DbConn);
                                }
                                #endregion

                                #region "new employee post insert update "
                                // Runs only when the new record is the employee's first or is
                                // later than the latest record.
                                if (canUpdateConfirmOn)
                                {
                                    BO.Employee obj = new BO.Employee();
                                    obj.No = empNo;
                                    // The CPF reference is updated only when the row supplies one,
                                    // so a blank value keeps the stored reference.
                                    if (cpfNumber != string.Empty)
                                    {
                                        obj.Employer_cpf_ref = cpfNumber;
                                        _dalemp.UpdateEmployerCpfRef(obj, DbConn);
                                    }
                                    // Both strings must be non-blank. For joining records they may
                                    // have been filled from each other above; for other codes they
                                    // are the raw row values.
                                    if (confirmOn != string.Empty && confirmDue != string.Empty)
                                    {
                                        if (probationPeriod != string.Empty)
                                            obj.Probation_period = Convert.ToInt32(probationPeriod);
                                        // Only dates after year 1900 are copied to the employee.
                                        // Year 1900 itself is not copied.
                                        if (confirmOn != string.Empty && Convert.ToDateTime(confirmOn).Year > 1900)
                                            obj.Confirm_on_date = Convert.ToDateTime(confirmOn);
                                        if (confirmDue != string.Empty && Convert.ToDateTime(confirmDue).Year > 1900)
                                            obj.Confirm_due_date = Convert.ToDateTime(confirmDue);
                                        _dalemp.UpdateConfirmOnDue(obj, DbConn);


                                        // The employment record receives the probation period and
                                        // both confirmation dates converted directly from the
                                        // strings. A non-numeric probation period throws here.
                                        obj.Employment.Probation_prd = Convert.ToInt32(probationPeriod);
                                        obj.Employment.LastUpdateDate = DateTime.Now;
                                        obj.Employment.Employee.No = (empNo);
                                        obj.Employment.Confirm_due_date = Convert.ToDateTime(confirmDue);
                                        obj.Employment.Confirm_on_date = Convert.ToDateTime(confirmOn);
                                        dalemt.UpdateConfirmationOnDue(obj.Employment, DbConn);
                                    }


                                    // The organisation codes from this row become the employee's
                                    // current codes, all upper-cased.
                                    obj.COST_CENTRE_CODE = row["COST_CENTRE"].ToString().Trim().ToUpper();
                                    obj.DEPARTMENT_CODE = row["DEPARTMENT"].ToString().Trim().ToUpper();
                                    obj.OCCUPATION_CODE = row["OCCUPATION"].ToString().Trim().ToUpper();
                                    obj.SECTION_CODE = row["SECTION"].ToString().Trim().ToUpper();
                                    obj.CLASSIFICATION_CODE = row["CLASSIFICATION_CODE"].ToString().Trim().ToUpper();
                                    obj.GRADE = row["GRADE"].ToString().Trim().ToUpper();
                                    obj.JobGrade.CODE = row["JOBGRADE"].ToString().Trim().ToUpper();
                                    obj.DIVISION_CODE = row["DIVISION"].ToString().Trim().ToUpper();
                                    obj.COMPANY_CODE = row["COMPANYCODE"].ToString().Trim().ToUpper();
                                    obj.CATEGORY_CODE = row["CATEGORY"].ToString().Trim().ToUpper();
                                    // After the employee codes are updated, the service summary is
                                    // regenerated from the pay effective date, but only for codes
                                    // other than FJOIN and FSTART.
                                    _dalemp.UpdateEmployeeCodeFromCareerApiUpdate(obj, DbConn);

                                    //  Generate employee service summary, i.e. employee service header and employee service (unit services)
                                    if (whereValArray[1].ToString() != "FJOIN" && whereValArray[1] != "FSTART")
                                        objBal.GenerateEmployeeServeFromEmpPros(empNo, key.PAY_EFFECTIVE_DATE, "FLEXAPI", DbConn);
                                }

                                // Resignation also writes termination details to the employee and
                                // creates a termination record. The same effective date is used as
                                // the termination date.
                                if (whereValArray[1].ToString().ToUpper() == "RESIGNED")
                                {
                                    BO.EMPLOYEE_OBJ empObje = new EMPLOYEE_OBJ();
                                    empObje.EMP_NO = empNo;
                                    empObje.TERMINATION_DATE = Convert.ToDateTime(whereValArray[3]);
                                    empObje.TERMINATION_STATUS = "TD";
                                    // A blank last payment date leaves the object's initial value,
                                    // and any year below 1900 is replaced by the termination date,
                                    // so a blank input ends up equal to the termination date.
                                    if (row["LAST_PAYMENT_DATE"].ToString().Trim() != "")
                                        empObje.LAST_PAYMENT_DATE = Convert.ToDateTime(row["LAST_PAYMENT_DATE"]);
                                    if (empObje.LAST_PAYMENT_DATE.Year < 1900)
                                        empObje.LAST_PAYMENT_DATE = empObje.TERMINATION_DATE;
                                    empObje.REASON_TERMINATE_CODE = row["REASON_TERMINATE_CODE"].ToString().Trim();
                                    importModuleDAL.UpdateEmployeeByEmpNoFromTermination(empObje, DbConn);

                                    int termID = 0;
                                    TERMINATION_OBJ terminationEmpObj = new TERMINATION_OBJ();
                                    terminationEmpObj.EMP_NO = empNo;
                                    // Period of the termination in yyyyMM form, taken from the pay
                                    // effective date.
                                    terminationEmpObj.PERIOD = Convert.ToDateTime(whereValArray[3]).Year.ToString() + Convert.ToDateTime(whereValArray[3]).Month.ToString().PadLeft(2, '0');
                                    terminationEmpObj.IS_TORMENEX_APPLICATION = false;
                                    terminationEmpObj.COUNTRY = "SINGAPORE";

                                    // termID is passed by ref but not read afterwards in this
                                    // method.
                                    ImportTerminationRecord(terminationEmpObj, AccessTokenConvert(acc), ref termID, true, false);
                                }

                                // The allocation is regenerated only when both the new and old
                                // cost centre, or both the new and old department, are non-blank
                                // and differ. A blank in either value skips the check for that
                                // field.
                                if ((cc != string.Empty && oldcc != string.Empty && cc != oldcc)
                                    || (dept != string.Empty && oldpt != string.Empty && dept != oldpt)
                                    )
                                {
                                    EmployeeCostCentreBAL empCCBAL = new EmployeeCostCentreBAL(DbConn);

                                    // The period, code and pay effective date tie the allocation
                                    // to this progression record.
                                    Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre obj = new Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre(); ;
                                    string EffectiveNewPeriod = Convert.ToDateTime(whereValArray[3]).Year.ToString() + Convert.ToDateTime(whereValArray[3]).Month.ToString().PadLeft(2, '0');
                                    obj.Employee.Progression.EffectivePeriod = EffectiveNewPeriod;
                                    obj.Employee.No = empNo;
                                    obj.CostCentre.Value = cc;
                                    obj.department.Value = dept;
                                    // The whole allocation goes to the single cost centre and
                                    // department from the row.
                                    obj.percent = 100;
                                    obj.Employee.Progression.Code = code;
                                    obj.Employee.Progression.PayeffectiveDate = Convert.ToDateTime(payDate);
                                    empCCBAL.GenerateCostCentre(obj, acc);
                                }

                                #endregion

                            }
                        }
                        else if (empMode == "UPDATE")
                        {
                            // An update needs a record matched on the full key, or any joining
                            // record for FJOIN and FSTART; otherwise the row fails without
                            // continue.
                            if (!isFoundOldRecords)
                            {
                                row["IMPORT_STATUS"] = "Fail";
                                row["IMPORT_MESSAGE"] = "Employee number not found:" + empNo;
                            }
                            else
                            {
                                // Column names taken from dt, which the audit compares against the
                                // stored record.
                                string[] cols = dt.Columns.Cast<DataColumn>()
                                     .Select(x => x.ColumnName)
                                     .ToArray();
                                //filter out cols that will not be updated.
                                cols = cols.Where(val => val != "RECORD_STATUS").ToArray();
                                // These string comparisons are case-sensitive, so each filter
                                // removes a column only when its name is spelled exactly as
                                // written here.
                                cols = cols.Where(val => val != "IMPORT_STATUS").ToArray();
                                cols = cols.Where(val => val != "IMPORT_MESSAGE").ToArray();
                                cols = cols.Where(val => val != "PERIOD").ToArray();
                                cols = cols.Where(val => val != "employer_cpf_ref").ToArray();
                                cols = cols.Where(val => val != "last_payment_date").ToArray();
                                cols = cols.Where(val => val != "probation_prd").ToArray();
                                cols = cols.Where(val => val != "confirm_due_date").ToArray();
                                cols = cols.Where(val => val != "confirm_on_date").ToArray();
                                cols = cols.Where(val => val != "festival_advance").ToArray();
                                cols = cols.Where(val => val != "tenure_serv").ToArray();
                                cols = cols.Where(val => val != "reason_terminate_code").ToArray();
                                cols = cols.Where(val => val != "exclude_sdf").ToArray();
                                cols = cols.Where(val => val != "exclude_iras").ToArray();


                                //insert isreursive update
                                Tuple<int, int> updateResult = UpdateAuditCaptureByRow("API", row, cols, empNo, searchInnerjoinList, "EMP_PROS", "", "", "", DbConn, UserID);

                                // Success is set before the SQL update runs and is overwritten
                                // below if that update reports failure.
                                row["IMPORT_STATUS"] = "Success";
                                row["IMPORT_MESSAGE"] = "UPDATE - " + empNo;

                                #region "careerid is always respected, can only update row, not delete, or insert."
                                bool update;
                                // Joining records are updated by employee and code only, so their
                                // dates can be changed by an update. Other codes are updated by
                                // the full key and cannot change their dates this way.
                                if (whereValArray[1].ToString() == "FJOIN" || whereValArray[1] == "FSTART")
                                {
                                    string[] whereColArray2 = new string[5];
                                    string[] whereValArray2 = new string[5];
                                    whereColArray2[0] = "EMP_NO";
                                    whereColArray2[1] = "CODE";
                                    whereValArray2[0] = empNo;
                                    whereValArray2[1] = code;
                                    update = ConstructSqlStatementFromDataRowAndInsertUpdate(ref checksum, columns, 'U', "EMP_PROS", whereColArray2, whereValArray2, colNotToIncludeInUpdate, row);
                                }
                                else
                                    update = ConstructSqlStatementFromDataRowAndInsertUpdate(ref checksum, columns, 'U', "EMP_PROS", whereColArray, whereValArray, colNotToIncludeInUpdate, row);

                                // On failure the returned text replaces the Success message and
                                // all follow-up updates are skipped.
                                if (!update)
                                {
                                    row["IMPORT_STATUS"] = "Fail";
                                    row["IMPORT_MESSAGE"] = checksum;
                                    continue;
                                }

                                //settup other table if needed
                                if (whereValArray[1].ToString() == "FJOIN" || whereValArray[1] == "FSTART")
                                {
                                    // Changing a joining record moves the employee's hire date and
                                    // the employment effective date to the pay effective date.
                                    BO.Employee time = new BO.Employee();
                                    time.No = empNo;
                                    time.Hireddate = Convert.ToDateTime(whereValArray[3].ToString());
                                    time.OriginalHireddate = Convert.ToDateTime(whereValArray[3].ToString());
                                    _dalemp.UpdateEmployeeHiredDateFromCareerApi(time, DbConn);

                                    time.Employment.Effective_Date = time.Hireddate;
                                    time.Employment.Employee.No = empNo;
                                    dalemt.UpdateEffectiveDateByEmpNo(time.Employment, DbConn);
                                }

                                #endregion

                                #region "post employee update"

                                // Same confirmation and code updates as for an insert. This branch
                                // also writes tenure and festival advance together, and
                                // regenerates the service summary for every code, including
                                // joining records.
                                if (canUpdateConfirmOn)
                                {
                                    BO.Employee obj = new BO.Employee();
                                    obj.No = empNo;
                                    if (cpfNumber != string.Empty)
                                    {
                                        obj.Employer_cpf_ref = cpfNumber;
                                        _dalemp.UpdateEmployerCpfRef(obj, DbConn);
                                    }
                                    // Both strings must be non-blank, and there is no fill-in
                                    // between them here.
                                    if (confirmOn != string.Empty && confirmDue != string.Empty)
                                    {
                                        if (probationPeriod != string.Empty)
                                            obj.Probation_period = Convert.ToInt32(probationPeriod);
                                        if (confirmOn != string.Empty && Convert.ToDateTime(confirmOn).Year > 1900)
                                            obj.Confirm_on_date = Convert.ToDateTime(confirmOn);
                                        if (confirmDue != string.Empty && Convert.ToDateTime(confirmDue).Year > 1900)
                                            obj.Confirm_due_date = Convert.ToDateTime(confirmDue);
                                        _dalemp.UpdateConfirmOnDue(obj, DbConn);

                                        obj.Employment.Probation_prd = Convert.ToInt32(probationPeriod);
                                        obj.Employment.LastUpdateDate = DateTime.Now;
                                        obj.Employment.Employee.No = empNo;
                                        obj.Employment.Confirm_due_date = Convert.ToDateTime(confirmDue);
                                        obj.Employment.Confirm_on_date = Convert.ToDateTime(confirmOn);
                                        dalemt.UpdateConfirmationOnDue(obj.Employment, DbConn);
                                    }
                                    // Written on every update of the latest record, even when the
                                    // values are blank.
                                    obj.Employment.Tenure_serv = tenureServ;
                                    obj.Employment.Festival_advance = festivalAdvance;
                                    dalemt.UpdateTenureServNFestivalAdvanceByEmpNo(obj.Employment, DbConn);

                                    // Row codes replace the employee's current organisation codes.
                                    obj.COST_CENTRE_CODE = row["COST_CENTRE"].ToString().Trim().ToUpper();
                                    obj.DEPARTMENT_CODE = row["DEPARTMENT"].ToString().Trim().ToUpper();
                                    obj.OCCUPATION_CODE = row["OCCUPATION"].ToString().Trim().ToUpper();
                                    obj.SECTION_CODE = row["SECTION"].ToString().Trim().ToUpper();
                                    obj.CLASSIFICATION_CODE = row["CLASSIFICATION_CODE"].ToString().Trim().ToUpper();
                                    obj.GRADE = row["GRADE"].ToString().Trim().ToUpper();
                                    obj.JobGrade.CODE = row["JOBGRADE"].ToString().Trim().ToUpper();
                                    obj.DIVISION_CODE = row["DIVISION"].ToString().Trim().ToUpper();
                                    obj.COMPANY_CODE = row["COMPANYCODE"].ToString().Trim().ToUpper();
                                    obj.CATEGORY_CODE = row["CATEGORY"].ToString().Trim().ToUpper();

                                    _dalemp.UpdateEmployeeCodeFromCareerApiUpdate(obj, DbConn);
                                    //  Generate employee service summary, i.e. employee service header and employee service (unit services)
                                    objBal.GenerateEmployeeServeFromEmpPros(empNo, key.PAY_EFFECTIVE_DATE, "FLEX", DbConn);
                                }

                                // The code was trimmed and mapped from TERM earlier. This
                                // comparison is exact, so only the upper-case "RESIGNED" set by
                                // that mapping or supplied directly matches.
                                if (whereValArray[1].ToString() == "RESIGNED")
                                {
                                    BO.EMPLOYEE_OBJ empObje = new EMPLOYEE_OBJ();
                                    empObje.EMP_NO = empNo;
                                    empObje.TERMINATION_DATE = Convert.ToDateTime(whereValArray[3]);
                                    empObje.TERMINATION_STATUS = "TD";
                                    // Same termination handling as the insert branch: a blank or
                                    // pre-1900 last payment date becomes the termination date.
                                    empObje.REASON_TERMINATE_CODE = row["REASON_TERMINATE_CODE"].ToString().Trim();
                                    if (row["LAST_PAYMENT_DATE"].ToString().Trim() != "")
                                        empObje.LAST_PAYMENT_DATE = Convert.ToDateTime(row["LAST_PAYMENT_DATE"]);
                                    if (empObje.LAST_PAYMENT_DATE.Year < 1900)
                                        empObje.LAST_PAYMENT_DATE = empObje.TERMINATION_DATE;
                                    importModuleDAL.UpdateEmployeeByEmpNoFromTermination(empObje, DbConn);

                                    int termID = 0;
                                    TERMINATION_OBJ terminationEmpObj = new TERMINATION_OBJ();
                                    terminationEmpObj.EMP_NO = empNo;
                                    // yyyyMM period of the pay effective date.
                                    terminationEmpObj.PERIOD = Convert.ToDateTime(whereValArray[3]).Year.ToString() + Convert.ToDateTime(whereValArray[3]).Month.ToString().PadLeft(2, '0');
                                    terminationEmpObj.IS_TORMENEX_APPLICATION = false;
                                    terminationEmpObj.COUNTRY = "SINGAPORE";

                                    ImportTerminationRecord(terminationEmpObj, AccessTokenConvert(acc), ref termID, true, false);
                                }

                                // The allocation is regenerated only when the first value returned
                                // by UpdateAuditCaptureByRow is 1. This is unlike the insert
                                // branch, which compares old and new codes.
                                if (updateResult.Item1 == 1)
                                {
                                    EmployeeCostCentreBAL empCCBAL = new EmployeeCostCentreBAL(DbConn);

                                    Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre obj = new Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre(); ;
                                    string EffectiveNewPeriod = Convert.ToDateTime(whereValArray[3]).Year.ToString() + Convert.ToDateTime(whereValArray[3]).Month.ToString().PadLeft(2, '0');
                                    obj.Employee.Progression.EffectivePeriod = EffectiveNewPeriod;
                                    obj.Employee.No = empNo;
                                    obj.CostCentre.Value = cc;
                                    obj.department.Value = dept;
                                    obj.percent = 100;
                                    obj.Employee.Progression.Code = code;
                                    obj.Employee.Progression.PayeffectiveDate = Convert.ToDateTime(payDate);
                                    empCCBAL.GenerateCostCentre(obj, acc);
                                }
                                #endregion
                            }
                        }
                        else if (empMode == "DELETE")
                        {
                            // A delete needs the matched record, which the earlier check already
                            // required, so reaching this Fail needs no match at that point.
                            if (!isFoundOldRecords)
                            {
                                row["IMPORT_STATUS"] = "Fail";
                                row["IMPORT_MESSAGE"] = "Employee number not found:" + empNo;
                            }
                            else
                            {
                                #region "careerid is always respected, can only update row, not delete, or insert."
                                // Joining records are never deleted; the row fails and skips the
                                // shared updates.
                                if (whereValArray[1].ToString() == "FJOIN" || whereValArray[1] == "FSTART")
                                {
                                    row["IMPORT_STATUS"] = "Fail";
                                    row["IMPORT_MESSAGE"] = whereValArray[1] + "cannot delete:" + empNo;
                                    continue;
                                }
                                else
                                {
                                    //delete with careerID
                                    BO.EmployeeProgression emppros = new EmployeeProgression();
                                    // The delete is keyed on the matched CAREERID. Termination
                                    // rows for that career id are removed before the EMP_PROS row
                                    // itself.
                                    emppros.AutoID = existingCareerID;

                                    TerminationDAL deltdal = new TerminationDAL();
                                    deltdal.DeleteByCareerId(emppros, DbConn);
                                    EmployeeProgressionDAL empDel = new EmployeeProgressionDAL();
                                    empDel.DeleteEmpPros(emppros, DbConn);
                                    // Success is written before the audit and the follow-up calls,
                                    // so an exception in them keeps this message while ending the
                                    // import.
                                    row["IMPORT_STATUS"] = "Success";
                                    row["IMPORT_MESSAGE"] = empMode + " - " + empNo;
                                    InserAndDeleteAuditCaputreByLine("API", false, empNo, "EMP_PROS", "EMP_NO", "", "", empNo, "", DbConn, UserID);

                                    EMPPROS_OBJ objCareerProg = new EMPPROS_OBJ();
                                    // Current yyyyMM period for the follow-up call.
                                    objCareerProg.PERIOD = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString().PadLeft(2, '0');
                                    objCareerProg.COUNTRY = "SINGAPORE";
                                    objCareerProg.EMP_NO = empNo;
                                    objCareerProg.IS_TORMENEX_APPLICATION = false;

                                    // Runs after the EMP_PROS row is gone, using the same key,
                                    // with the "T" argument and the caller's token.
                                    ImportCareerProgression(objCareerProg, key, "T", false, "", "", AccessTokenConvert(acc), "");
                                    #region "update employee last delete data"
                                    // After any successful delete, the employee is set back to
                                    // status AC and the termination date, last payment date,
                                    // reason and notice fields are cleared, whatever code the
                                    // deleted record had.
                                    BO.Employee objEmp = new BO.Employee();
                                    Lorrerex.eSolution.ePayroll.DAL.EmployeeDAL empolyeeDal = new Lorrerex.eSolution.ePayroll.DAL.EmployeeDAL();
                                    objEmp.No = empNo;
                                    objEmp.TerminationReason = "";
                                    objEmp.Termination_status = "AC";
                                    objEmp.TerminationDate = new DateTime();
                                    objEmp.LastPaymentDate = new DateTime();
                                    objEmp.Notice_period = "0";
                                    objEmp.Notice_by = string.Empty;
                                    empolyeeDal.UpdateFromDeleteTermination(objEmp, DbConn); 
                                    #endregion
                                }
                                #endregion
                            }
                        }
                        #endregion

                        //all th settings below can be excuted doesn't matter wth the record status
                        if (festivalAdvance != string.Empty)
                        {
                            // Runs for every row that did not continue, including NEW, UPDATE and
                            // DELETE rows that were marked Fail without continue.
                            Lorrerex.eSolution.ePayroll.BO.Employment obje = new Lorrerex.eSolution.ePayroll.BO.Employment();
                            obje.Employee.No = empNo;
                            obje.Festival_advance = festivalAdvance;
                            dalemt.UpdateFestivalAdvancedByEmpNo(obje, DbConn);
                        }
                        // Writes tenure on its own; the update branch has already written it
                        // together with festival advance.
                        if (tenureServ != string.Empty)
                        {
                            Lorrerex.eSolution.ePayroll.BO.Employment obje = new Lorrerex.eSolution.ePayroll.BO.Employment();
                            obje.Employee.No = empNo;
                            obje.Tenure_serv = tenureServ;
                            dalemt.UpdateTenureServByEmpNo(obje, DbConn);
                        }
                        // The two flags are stored as "1"/"0" for IR21 and "T"/"F" for SDF. This
                        // step runs only for NEW and UPDATE, even when the row was marked Fail
                        // without continue.
                        if (empMode == "NEW" || empMode == "UPDATE")
                        {
                            Lorrerex.eSolution.ePayroll.BO.EmployeeMisc emisc = new Lorrerex.eSolution.ePayroll.BO.EmployeeMisc();
                            emisc.Employee.No = empNo;
                            emisc.IsIr21 = excludeIR21 ? "1" : "0";
                            emisc.No_sdf = excludeSDF ? "T" : "F";
                            dalEmpMisc.UpdateEmpMisc(emisc, DbConn);
                            dalEmpMisc.UpdateIR21(emisc, DbConn);

                        }

                    }

                }
                catch (Exception ex)
                {
                    // Rethrows the caught exception to the caller; remaining rows are not
                    // processed.
                    throw ex;
                }
                // The same table passed in, now holding the outcome of each row.
                return dt;
            }
            // Reached only when dt is null or has no rows.
            return null;
        }
    }
}
