/*
 * Import-API helpers for employee data, working on the class's shared connection `conn`.
 * `ApiValidateImportCareer` checks one career-import row against code and company setup tables and
 * marks the row's IMPORT_STATUS and IMPORT_MESSAGE. `UpdateAddressFromEmployee` copies an
 * employee's contact and emergency details into address records. `UpdateAuditCaptureByRow` and
 * `InserAndDeleteAuditCaputreByLine` write audit entries, and
 * `ConstructSqlStatementFromDataRowAndInsertUpdate` turns a DataRow into column and value strings
 * for SQLDAL. The two reactivate methods rebuild a resigned employee with a REJOIN progression.
 * They own a transaction only when `conn` is null on entry; otherwise they leave it to the caller.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.Class;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class ExportImportBAL : BaseBAL, EpayrollServiceLibrary.IExportImportBAL, IDisposable
    {
        /// <summary>
        /// Validates one imported career row in place and reports failure only through
        /// data["IMPORT_STATUS"] = "Fail" and data["IMPORT_MESSAGE"]; nothing is returned. `dt`
        /// supplies the column headers to walk, `dtCode` holds setup rows with CODE and CATEGORY
        /// columns, and `dtCompany` holds rows with COMPANYCODE. Each column's message starts empty
        /// and is assigned, not appended, so when several columns fail, the message left on the row
        /// belongs to the last failing column. A row that passes every check has neither field
        /// changed here.
        /// </summary>
        private void ApiValidateImportCareer(DataTable dt, DataRow data, DataTable dtCode, DataTable dtCompany, string Country, int Row, DbConnect DbConn)
        {
            try
            {
                #region filter and validation
                // Every field except REASON_TERMINATE_CODE is read by name before any check, so
                // the row must carry all of these columns. A missing one throws from the DataRow
                // indexer before any status is written.
                string sEmpNo = data["EMP_NO"].ToString().Trim();
                string sProgCode = data["CODE"].ToString().Trim();
                string sProgDate = data["PROGRESSION_DATE"].ToString();
                string sPayDate = data["PAY_EFFECTIVE_DATE"].ToString();
                string sDeptCode = data["DEPARTMENT"].ToString();
                string sCatCode = data["CATEGORY"].ToString().Trim();
                string sOccuCode = data["OCCUPATION"].ToString().Trim();
                string sCostCode = data["COST_CENTRE"].ToString().Trim();
                string sCompCode = data["COMPANYCODE"].ToString().Trim();
                string sEmpCPFRef = data["EMPLOYER_CPF_REF"].ToString().Trim();
                string sSecCode = data["SECTION"].ToString().Trim();
                string sClassCode = data["CLASSIFICATION_CODE"].ToString().Trim();
                string sJobCode = data["JOBGRADE"].ToString().Trim();
                string sDivCode = data["DIVISION"].ToString().Trim();
                string sOSalary = data["OLD_SALARY"].ToString().Trim();
                string sNSalary = data["NEW_SALARY"].ToString().Trim();
                string sIncrAmt = data["INCREMENT_AMT"].ToString().Trim();
                string sSalType = data["SALTYPE"].ToString().Trim();
                string sPercent = data["PERCENTAMT"].ToString().Trim();
                string sFestAdv = data["FESTIVAL_ADVANCE"].ToString().Trim();
                string sTenure = data["TENURE_SERV"].ToString().Trim();
                string sConfirm = data["CONFIRM_ON_DATE"].ToString().Trim();
                string sReasonTerminateCode = "";
                DateTime dParsed;
                // REASON_TERMINATE_CODE is optional in the import. When the column is absent the
                // value stays empty, and the loop never reaches its checks because the header is
                // not in `dt`.
                if (dt.Columns.Contains("REASON_TERMINATE_CODE"))
                    sReasonTerminateCode = data["REASON_TERMINATE_CODE"].ToString().Trim();
                // validation
                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    string sValErr = string.Empty;
                    string sValWarn = string.Empty;
                    // Header names are trimmed and upper-cased so the checks below match
                    // regardless of the case used in the file.
                    string ColumnsName = dt.Columns[i].ColumnName.ToString().Trim().ToUpper();
                    // First pass: each header hits at most one rule in this else-if chain.
                    // OLD_SALARY, INCREMENT_AMT, FESTIVAL_ADVANCE and CONFIRM_ON_DATE have no
                    // blank rule. REASON_TERMINATE_CODE is required only when CODE is exactly
                    // "RESIGNED", which is a case-sensitive comparison.
                    if (ColumnsName == "EMP_NO" && sEmpNo == string.Empty)
                        sValErr = sValErr + "Row number: " + Row.ToString() + ", Column: " + ColumnsName + " - Employee's Number cannot blank." + "\r\n";
                    else if (ColumnsName == "CODE" && sProgCode == string.Empty)
                        sValErr = sValErr + "Row number: " + Row.ToString() + ", Column: " + ColumnsName + " - Progression Code cannot blank." + "\r\n";
                    else if (ColumnsName == "PROGRESSION_DATE")
                    {
                        // A date must be non-empty, parse with DateTime.TryParse under the current
                        // culture, and have a year of at least 1900. A parsable value in year 1899
                        // is still reported as invalid.
                        if (sProgDate == string.Empty)
                            sValErr = sValErr + "Row number: " + Row.ToString() + ", Column: " + ColumnsName + " - Progression Date cannot blank." + "\r\n";
                        else if (!DateTime.TryParse(sProgDate, out dParsed) || dParsed.Year < 1900)
                            sValErr = sValErr + "Row number: " + Row.ToString() + ", Column: " + ColumnsName + " - Invalid Progression Date." + "\r\n";
                    }
                    else if (ColumnsName == "PAY_EFFECTIVE_DATE")
                    {
                        if (sPayDate == string.Empty)
                            sValErr = sValErr + "Row number: " + Row.ToString() + ", Column: " + ColumnsName + " - Pay Effective Date cannot blank." + "\r\n";
                        else if (!DateTime.TryParse(sPayDate, out dParsed) || dParsed.Year < 1900)
                            sValErr = sValErr + "Row number: " + Row.ToString() + ", Column: " + ColumnsName + " - Invalid Pay Effective Date." + "\r\n";
                    }
                    else if (ColumnsName == "DEPARTMENT" && sDeptCode == string.Empty)
                        sValErr = sValErr + "Row number: " + Row.ToString() + ", Column: " + ColumnsName + " - Department code cannot blank." + "\r\n";
                    else if (ColumnsName == "CATEGORY" && sCatCode == string.Empty)
                        sValErr = sValErr + "Row number: " + Row.ToString() + ", Column: " + ColumnsName + " - Category code cannot blank." + "\r\n";
                    else if (ColumnsName == "OCCUPATION" && sOccuCode == string.Empty)
                        sValErr = sValErr + "Row number: " + Row.ToString() + ", Column: " + ColumnsName + " - Occupation code cannot blank." + "\r\n";
                    else if (ColumnsName == "COST_CENTRE" && sCostCode == string.Empty)
                        sValErr = sValErr + "Row number: " + Row.ToString() + ", Column: " + ColumnsName + " - Cost Centre code cannot blank." + "\r\n";
                    else if (ColumnsName == "COMPANYCODE" && sCompCode == string.Empty)
                        sValErr = sValErr + "Row number: " + Row.ToString() + ", Column: " + ColumnsName + " - Company code cannot blank." + "\r\n";
                    else if (ColumnsName == "EMPLOYER_CPF_REF" && sEmpCPFRef == string.Empty)
                        sValErr = sValErr + "Row number: " + Row.ToString() + ", Column: " + ColumnsName + " - Employer Cpf number cannot blank." + "\r\n";
                    else if (ColumnsName == "SECTION" && sSecCode == string.Empty)
                        sValErr = sValErr + "Row number: " + Row.ToString() + ", Column: " + ColumnsName + " - Section code cannot blank." + "\r\n";
                    else if (ColumnsName == "CLASSIFICATION_CODE" && sClassCode == string.Empty)
                        sValErr = sValErr + "Row number: " + Row.ToString() + ", Column: " + ColumnsName + " - Classification code cannot blank." + "\r\n";
                    else if (ColumnsName == "JOBGRADE" && sJobCode == string.Empty)
                        sValErr = sValErr + "Row number: " + Row.ToString() + ", Column: " + ColumnsName + " - Job Grade code cannot blank." + "\r\n";
                    else if (ColumnsName == "DIVISION" && sDivCode == string.Empty)
                        sValErr = sValErr + "Row number: " + Row.ToString() + ", Column: " + ColumnsName + " - Division code cannot blank." + "\r\n";
                    else if (ColumnsName == "NEW_SALARY" && sNSalary == string.Empty)
                        sValErr = sValErr + "Row number: " + Row.ToString() + ", Column: " + ColumnsName + " - New Salary cannot blank." + "\r\n";
                    else if (ColumnsName == "SALTYPE" && sSalType == string.Empty)
                        sValErr = sValErr + "Row number: " + Row.ToString() + ", Column: " + ColumnsName + " - Salary Type cannot blank." + "\r\n";
                    else if (ColumnsName == "PERCENTAMT" && sPercent == string.Empty)
                        sValErr = sValErr + "Row number: " + Row.ToString() + ", Column: " + ColumnsName + " - Percent Amount cannot blank." + "\r\n";
                    else if (ColumnsName == "TENURE_SERV" && sTenure == string.Empty)
                        sValErr = sValErr + "Row number: " + Row.ToString() + ", Column: " + ColumnsName + " - Tenure Service cannot blank." + "\r\n";
                    else if (ColumnsName == "REASON_TERMINATE_CODE" && sProgCode == "RESIGNED" && sReasonTerminateCode == string.Empty)
                        sValErr = sValErr + "Row number: " + Row.ToString() + ", Column: " + ColumnsName + " - Reason Terminate Code cannot blank." + "\r\n";

                    // A blank or invalid value fails the row and skips the setup lookup for this
                    // column only. The loop moves on, so later columns are still checked and can
                    // replace this message.
                    if (sValErr != string.Empty)
                    {
                        data["IMPORT_STATUS"] = "Fail";
                        data["IMPORT_MESSAGE"] = sValErr;
                        continue;
                    }

                    // Second pass: values are looked up in the code setup table under a per-column
                    // CATEGORY tag (PRO, DEP, CAT, OCU, CST, SEC, CLS, JOB, DIV, TEN, TER).
                    if (ColumnsName == "CODE")
                    {
                        // The filter is built by string concatenation inside single quotes, so the
                        // code value becomes part of the expression. DataTable.Select compares
                        // strings case-insensitively unless the table's CaseSensitive is set.
                        DataRow[] dr = dtCode.Select("CODE='" + sProgCode + "' AND CATEGORY='PRO'");
                        // No matching setup row produces a warning text. The warning block below
                        // treats it exactly like a blank-field error.
                        if (dr == null || dr.Length == 0)
                            sValWarn = sValWarn + "Progression code not found (" + sProgCode + ") in Code setup." + "\r\n";
                    }
                    else if (ColumnsName == "DEPARTMENT")
                    {
                        DataRow[] dr = dtCode.Select("CODE='" + sDeptCode + "' AND CATEGORY ='DEP'");
                        if (dr == null || dr.Length == 0)
                            sValWarn = sValWarn + "Department code not found (" + sDeptCode + ") in Code setup." + "\r\n";
                    }
                    else if (ColumnsName == "CATEGORY")
                    {
                        DataRow[] dr = dtCode.Select("CODE='" + sCatCode + "' AND CATEGORY ='CAT'");
                        if (dr == null || dr.Length == 0)
                            sValWarn = sValWarn + "Category code not found (" + sCatCode + ") in Code setup." + "\r\n";
                    }
                    else if (ColumnsName == "OCCUPATION")
                    {
                        DataRow[] dr = dtCode.Select("CODE='" + sOccuCode + "' AND CATEGORY ='OCU'");
                        if (dr == null || dr.Length == 0)
                            sValWarn = sValWarn + "Occupation code not found (" + sOccuCode + ") in Code setup." + "\r\n";
                    }
                    else if (ColumnsName == "COST_CENTRE")
                    {
                        DataRow[] dr = dtCode.Select("CODE='" + sCostCode + "' AND CATEGORY ='CST'");
                        if (dr == null || dr.Length == 0)
                            sValWarn = sValWarn + "Cost Centre code not found (" + sCostCode + ") in Code setup." + "\r\n";
                    }
                    else if (ColumnsName == "SECTION")
                    {
                        DataRow[] dr = dtCode.Select("CODE='" + sSecCode + "' AND CATEGORY ='SEC'");
                        if (dr == null || dr.Length == 0)
                            sValWarn = sValWarn + "Section code not found (" + sSecCode + ") in Code setup." + "\r\n";
                    }
                    else if (ColumnsName == "CLASSIFICATION_CODE")
                    {
                        DataRow[] dr = dtCode.Select("CODE='" + sClassCode + "' AND CATEGORY ='CLS'");
                        if (dr == null || dr.Length == 0)
                            sValWarn = sValWarn + "Classification code not found (" + sClassCode + ") in Code setup." + "\r\n";
                    }
                    else if (ColumnsName == "JOBGRADE")
                    {
                        DataRow[] dr = dtCode.Select("CODE='" + sJobCode + "' AND CATEGORY ='JOB'");
                        if (dr == null || dr.Length == 0)
                            sValWarn = sValWarn + "Job Grade code not found (" + sJobCode + ") in Code setup." + "\r\n";
                    }
                    else if (ColumnsName == "DIVISION")
                    {
                        DataRow[] dr = dtCode.Select("CODE='" + sDivCode + "' AND CATEGORY ='DIV'");
                        if (dr == null || dr.Length == 0)
                            sValWarn = sValWarn + "Division code not found (" + sDivCode + ") in Code setup." + "\r\n";
                    }
                    else if (ColumnsName == "COMPANYCODE")
                    {
                        // The company code is checked against the company table, not the code
                        // setup table.
                        DataRow[] dr = dtCompany.Select("COMPANYCODE='" + sCompCode + "'");
                        if (dr == null || dr.Length == 0)
                            sValWarn = sValWarn + "Compnay code not found (" + sCompCode + ") in Company setup." + "\r\n";
                    }
                    else if (ColumnsName == "TENURE_SERV")
                    {
                        // Tenure must exist as a TEN code. The message does not echo the value,
                        // unlike the other lookups.
                        DataRow[] dr = dtCode.Select("CODE='" + sTenure + "' AND CATEGORY ='TEN'");
                        if (dr == null || dr.Length == 0)
                            sValWarn += "Invalid Employee's tenure of service." + "\r\n";
                    }
                    else if (ColumnsName == "FESTIVAL_ADVANCE")
                    {
                        // Festival advance may be left empty. When given, it must be one of five
                        // single letters, compared case-sensitively, so a lower-case letter is
                        // rejected.
                        if (sFestAdv != string.Empty)
                        {
                            if (sFestAdv != "C" && sFestAdv != "X" && sFestAdv != "D" && sFestAdv != "H" && sFestAdv != "N")
                            {
                                sValWarn += "Invalid Employee's festival advance code." + "\r\n";
                            }
                        }
                    }
                    else if (ColumnsName == "REASON_TERMINATE_CODE")
                    {
                        // An empty reason code is not looked up. Emptiness is rejected earlier
                        // only when the progression code is RESIGNED.
                        if (sReasonTerminateCode != string.Empty)
                        {
                            DataRow[] dr = dtCode.Select("CODE='" + sReasonTerminateCode + "' AND CATEGORY ='TER'");
                            if (dr == null || dr.Length == 0)
                                sValWarn = sValWarn + "Reason Termination code not found (" + sReasonTerminateCode + ") in Code setup." + "\r\n";
                        }
                    }

                    // Warnings also set "Fail", so an unknown setup code rejects the row just as a
                    // blank required field does.
                    if (sValWarn != string.Empty)
                    {
                        data["IMPORT_STATUS"] = "Fail";
                        data["IMPORT_MESSAGE"] = sValWarn;
                        continue;
                    }
                }
                #endregion
            }
            catch (Exception kpi) { throw kpi; }
        }

        /// <summary>
        /// Builds two address objects from each employee address row and writes them into the
        /// address table. One is type "6": the default record holding home, mobile, office and
        /// email details. The other is type "4": a non-default record for the emergency contact.
        /// Each is updated if a record with that EmpNo and type already exists, otherwise inserted.
        /// Uses the class's `conn`, and returns false on every path.
        /// </summary>
        public bool UpdateAddressFromEmployee(string EmpNo, string isEmailLowerCase)
        {
            bool insr = false;
            EmployeeDAL dal = new EmployeeDAL();
            AddressDAL section = new AddressDAL();
            DataTable dt = dal.GetEmployeeAddressByEmpNo(EmpNo, conn);
            if (dt != null && dt.Rows.Count > 0)
            {
                List<ADDRESS_OBJ> addrs = new List<ADDRESS_OBJ>();
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    ADDRESS_OBJ addr = new ADDRESS_OBJ();
                    DataRow row = dt.Rows[i];

                    addr.EMP_NO = EmpNo;
                    addr.ADDRESS1 = row["ADDR1"].ToString().Trim();
                    addr.ADDRESS2 = row["ADDR2"].ToString().Trim();
                    addr.ADDRESS3 = row["ADDR3"].ToString().Trim();
                    addr.HOMENO = row["TEL_NO_HOME"].ToString().Trim();
                    addr.POSTAL = row["POSTAL_CODE"].ToString().Trim();
                    // Only the exact string "0" lower-cases the email. Any other value, including
                    // null, keeps the stored case.
                    addr.EMAIL = isEmailLowerCase == "0" ? row["EMAIL_AC_NO"].ToString().Trim().ToLower() : row["EMAIL_AC_NO"].ToString().Trim();
                    addr.MOBILENO = row["MOBILE_PHONE"].ToString().Trim();
                    addr.OFFICEEX = row["TEL_EXT"].ToString().Trim();
                    addr.OFFICEPHONE = row["TEL_NO"].ToString().Trim();
                    // Address type, default flag and country are fixed values. They are not read
                    // from the source row.
                    addr.ADDRESSTYPE = "6";
                    addr.COMPANY = row["COMPANY_CODE"].ToString().Trim();
                    addr.ISDEFAULT = "T";
                    addr.COUNTRY = "SINGAPORE";
                    addr.SPOUSE_NAME = "";
                    addrs.Add(addr);

                    // A fresh object is needed for the second record because the first one is
                    // already held in the list. Reusing it would overwrite the entry just added.
                    addr = new ADDRESS_OBJ();
                    addr.EMP_NO = EmpNo;
                    addr.ADDRESS1 = row["EMG_ADDRESS1"].ToString().Trim();
                    addr.ADDRESS2 = row["EMG_ADDRESS2"].ToString().Trim();
                    addr.ADDRESS3 = row["EMG_ADDRESS3"].ToString().Trim();
                    addr.POSTAL = row["EMG_POSTAL"].ToString().Trim();
                    addr.RELATIONSHIP = row["EMG_CONTACT_RELATION"].ToString().Trim();
                    addr.PERSON_NAME = row["EMERGENCY_CONTACT"].ToString().Trim();
                    addr.HOMENO = row["EMG_TEL"].ToString().Trim();
                    addr.ADDRESSTYPE = "4";
                    addr.COMPANY = row["COMPANY_CODE"].ToString().Trim();
                    addr.ISDEFAULT = "F";
                    addr.COUNTRY = "SINGAPORE";
                    addrs.Add(addr);
                }

                // Upsert by (EmpNo, ADDRESSTYPE). Each pass queries again, so when the employee
                // has several source rows, later objects of the same type target whatever record
                // the query then returns.
                if (addrs.Count > 0)
                {
                    for (int i = 0; i < addrs.Count; i++)
                    {
                        DataTable dt2 = section.GetIDByEmpNoAndAddressType(EmpNo, addrs[i].ADDRESSTYPE, conn);
                        if (dt2 != null && dt2.Rows.Count > 0)
                        {
                            // If several address records share the employee and type, only the
                            // first returned row's ADDRESSID is updated.
                            addrs[i].ID = Convert.ToInt32(dt2.Rows[0]["ADDRESSID"]);
                            section.UpdateNewAddressByEmpNoAndAddressType(addrs[i], conn);
                        }
                        else
                        {
                            section.InsertNewAddressFromImportEmployee(addrs[i], conn);
                        }
                    }
                }
            }
            return insr;
        }

        /// <summary>
        /// Writes one "Update" audit entry for each column whose stored value differs from
        /// `dataRow`. Returns (Cost_Ind, Company_Ind) flags for pay-group, cost-centre and
        /// contact-field changes. The stored values are read fresh through SQLDAL.GetData, so this
        /// must run before the new row is saved, or old and new would match. `dataRow` must contain
        /// every column the query returns, and the query must return at least one row. Exceptions
        /// are rethrown to the caller.
        /// </summary>
        public Tuple<int, int> UpdateAuditCaptureByRow(string PageName, DataRow dataRow, string[] Columns, string EmpNo, List<Search> searches, 
            string TableName, string Period, string Cycle, string OtherDescription, DbConnect dbcon, string UserID)
        {
            int Cost_Ind = 0;
            int Company_Ind = 0;
            try
            {
                // Comma-joined list of EMPLOYEE contact columns. A changed field name found in it
                // by string.Contains sets Company_Ind.
                string sColmWillInvalid = "ADDR1,EMAIL_AC_NO,ADDR1,ADDR2,ADDR3,POSTAL_CODE,MOBILE_PHONE,EMG_ADDRESS1,EMG_ADDRESS2,EMG_ADDRESS3,EMG_POSTAL,EMG_CONTACT_RELATION,EMG_TEL,EMERGENCY_CONTACT";
                AuditDAL auditDAL = new AuditDAL();
                // One Audit object is reused for every column. Each path that reaches the insert
                // assigns both NewValue and OldValue first, so values from a previous column are
                // never written again.
                Audit audit = new Audit();
                SQLDAL sqldal = new SQLDAL();
                // select from employee profile
                DataTable dt = sqldal.GetData(conn, Columns, searches, TableName);
                // traverse each column
                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    DataColumn column = dt.Columns[i];
                    // CLR type names, lower-cased, e.g. "int32", "decimal", "datetime", "string",
                    // "boolean". They pick the comparison used below.
                    string ColumnType = dt.Columns[i].DataType.Name.ToLower();
                    // old value
                    DataRow rowold = dt.Rows[0];
                    // Only the first row of the query result is treated as the stored value.
                    object old = rowold[column];
                    // new value
                    object New = dataRow[column.ColumnName];
                    // compare if not equal then insert audit table.
                    if (old == DBNull.Value)
                    {
                        // Both null means no change. If only one side is null, that side is
                        // recorded as the literal text "null".
                        if (New == DBNull.Value)
                            continue;
                        else
                        {
                            audit.NewValue = New.ToString();
                            audit.OldValue = "null";
                        }
                    }
                    else
                    {
                        if (New == DBNull.Value)
                        {
                            audit.NewValue = "null";
                            audit.OldValue = old.ToString();
                        }
                        else
                        {
                            // Integers compare after Convert.ToInt32, so a stored 5 and a new "5"
                            // count as equal. An int64 value outside the int range makes the
                            // conversion throw OverflowException, which propagates out.
                            if (ColumnType == "int" || ColumnType == "int32" || ColumnType == "int64")
                            {
                                if (Convert.ToString(old) != string.Empty && Convert.ToInt32(old) == Convert.ToInt32(New))
                                    continue;
                            }
                            else if (ColumnType == "datetime")
                            {
                                // Dates compare by their short date string, so two times on the
                                // same day, such as 09:00 and 17:30, count as unchanged and
                                // produce no audit.
                                if (Convert.ToString(old) != string.Empty && Convert.ToDateTime(old).ToShortDateString() == Convert.ToDateTime(New).ToShortDateString())
                                    continue;
                            }
                            else if (ColumnType == "decimal" || ColumnType == "double")
                            {
                                // Decimal comparison ignores formatting; 1.50 and 1.5 are equal.
                                if (Convert.ToString(old) != string.Empty && Convert.ToDecimal(old) == Convert.ToDecimal(New))
                                    continue;
                            }
                            else if (ColumnType == "boolean")
                            {
                                // Booleans go through Convert.ToDecimal (true becomes 1, false
                                // becomes 0) before comparing.
                                if (Convert.ToString(old) != string.Empty && Convert.ToDecimal(old) == Convert.ToDecimal(New))
                                    continue;
                            }
                            else
                            {
                                // Other types compare as exact strings here. A second, looser
                                // comparison follows below.
                                if (Convert.ToString(old) != string.Empty && Convert.ToString(old) == Convert.ToString(New))
                                    continue;
                            }

                            // The raw ToString forms are kept as the audit's new and old values.
                            audit.NewValue = New.ToString();
                            audit.OldValue = old.ToString();
                        }
                    }

                    // Common audit fields. The user is taken from the class's AuditUser member.
                    audit.Operation = "Update";
                    audit.Description = PageName;
                    audit.TranStamp = DateTime.Now;
                    // The UserID argument is not read here; AuditUser supplies the user.
                    audit.User.UserID = AuditUser;
                    audit.Empno = EmpNo;
                    audit.Period.Value = Period;
                    audit.Cycle.Code = Cycle;
                    audit.Otherdesciption = OtherDescription;
                    audit.TableName = TableName;
                    audit.FieldName = column.ColumnName;
                    // if different value
                    if (audit.NewValue.ToString().Trim().ToUpper() != audit.OldValue.ToString().Trim().ToUpper())
                    {
                        // The final gate compares trimmed, upper-cased text, so "abc " versus
                        // "ABC" is not audited. A new value that is the literal string "null"
                        // against a DBNull old value also yields "null" on both sides and is
                        // skipped. Entries with an employee number use InsertWithEmpNo with false
                        // as its third argument; the rest use Insert.
                        if (EmpNo != string.Empty)
                            auditDAL.InsertWithEmpNo(audit, conn, false);
                        else
                            auditDAL.Insert(audit, conn);

                        // Flags are only ever set to 1 and never reset, so a single qualifying
                        // column change raises them for the whole call. For EMPLOYEE, PAY_GROUP
                        // sets Cost_Ind and any listed contact column sets Company_Ind.
                        if (TableName == "EMPLOYEE")
                        {
                            if (audit.FieldName.ToUpper().Trim() == "PAY_GROUP")
                                Cost_Ind = 1;
                            if (sColmWillInvalid.Contains(audit.FieldName.ToUpper().Trim()))
                                Company_Ind = 1;
                        }
                        // For EMP_PROS, only a COST_CENTRE change sets Cost_Ind.
                        if (TableName == "EMP_PROS")
                        {
                            if (audit.FieldName.ToUpper().Trim() == "COST_CENTRE")
                                Cost_Ind = 1;
                        }
                    }
                }
            }
            catch (Exception error)
            {
                throw error;
            }
            return new Tuple<int, int>(Cost_Ind, Company_Ind);
        }

        /// <summary>
        /// Writes a single audit entry for an inserted or deleted field without reading the
        /// database. OldValue is always empty, and the operation is "Insert" when IsInsert is true,
        /// otherwise "Delete". The user again comes from AuditUser. Routing between InsertWithEmpNo
        /// and Insert follows the same EmpNo rule as `UpdateAuditCaptureByRow`.
        /// </summary>
        public void InserAndDeleteAuditCaputreByLine(string PageName, bool IsInsert, string EmpNo, string TableName, string ColumnName, 
            string Period, string Cycle, string NewValue, string OtherDescription, DbConnect dbcon, string UserID)
        {
            try
            {
                AuditDAL auditDAL = new AuditDAL();
                Audit audit = new Audit();
                audit.NewValue = NewValue;
                audit.OldValue = "";
                audit.Operation = IsInsert ? "Insert" : "Delete";
                audit.Description = PageName;
                audit.Otherdesciption = OtherDescription;
                audit.TranStamp = DateTime.Now;
                audit.User.UserID = AuditUser;
                audit.Empno = EmpNo;
                audit.Period.Value = Period;
                audit.Cycle.Code = Cycle;
                audit.TableName = TableName;
                audit.FieldName = ColumnName;
                if (EmpNo != string.Empty)
                    auditDAL.InsertWithEmpNo(audit, conn, false);
                else
                    auditDAL.Insert(audit, conn);
            }
            catch (Exception error)
            {
                throw error;
            }
        }

        /// <summary>
        /// Turns `row` into a bracketed column list and a '^'-terminated value list and hands both
        /// to SQLDAL: exporttotable for 'I', exporttotableUpdate with `keycolumn`/`keyvalue` for
        /// 'U'. Returns true when the chosen call returns without throwing, and `msg` then holds
        /// the DAL's text. Any other flag character runs no SQL but still returns true with an
        /// empty `msg`. On an exception, it returns false with the exception message in `msg`.
        /// </summary>
        private bool ConstructSqlStatementFromDataRowAndInsertUpdate(ref string msg, DataColumnCollection dc, char IsInsertOrUpdate, string TableName,
            string[] keycolumn, string[] keyvalue, string[] SkipColum, DataRow row)
        {
            bool tag = false;
            msg = string.Empty;
            string strdc = string.Empty;
            string strdr = string.Empty;
            SQLDAL sqldal = new SQLDAL();
            int iMaxNo = 0;

            for (int i = 0; i < dc.Count; i++)
            {
                // The upper-cased name is compared with SkipColum, so skip entries must be given
                // in upper case to match.
                string column = dc[i].ColumnName.ToUpper().Trim();
                string TypeName = dc[i].DataType.Name.ToString().ToLower();

                if (SkipColum.Contains(column)) continue;
                // Column names are wrapped in brackets, and any ']' inside a name is doubled so it
                // stays inside the quoted identifier.
                strdc += "[" + dc[i].ColumnName.Replace("]", "]]") + "],";
                // String values are trimmed and quoted, with single quotes doubled.
                // EMERGENCY_CONTACT and EMP_NATIVE_NAME get an N prefix so they are sent as
                // Unicode literals.
                if (TypeName == "string")
                {
                    if (column.ToUpper() == "EMERGENCY_CONTACT" || column.ToUpper() == "EMP_NATIVE_NAME")
                        strdr += "N'" + row[column].ToString().Trim().Replace("'", "''") + "'^";
                    else
                        strdr += "'" + row[column].ToString().Trim().Replace("'", "''") + "'^";
                }
                else if (TypeName == "int32" || TypeName == "int" || TypeName == "int16")
                {
                    // DBNull prints as an empty string, so a null integer is written as 0, not
                    // NULL.
                    if (row[column].ToString() == "")
                        strdr += (0).ToString() + "^";
                    else
                        strdr += Convert.ToInt32(row[column]).ToString() + "^";
                }
                else if (TypeName == "datetime")
                {
                    // Dates are the only type that can become SQL NULL. Non-empty dates are
                    // formatted yyyy-MM-dd, which drops the time of day.
                    if (row[column].ToString() == "")
                        strdr += " NULL ^";
                    else
                        strdr += "'" + Convert.ToDateTime(row[column]).ToString("yyyy-MM-dd") + "'^";
                }
                else if (TypeName == "decimal" || TypeName == "double" || TypeName == "float")
                {
                    // Empty decimal, double or float values become 0. Others go through
                    // Convert.ToDecimal before printing.
                    if (row[column].ToString() == "")
                        strdr += (Convert.ToDecimal("0")).ToString() + "^";
                    else
                        strdr += Convert.ToDecimal(row[column]).ToString() + "^";
                }
                else if (TypeName == "boolean")
                {
                    // Booleans are written as 1 or 0; an empty value becomes 0.
                    if (row[column].ToString() == "")
                        strdr += (0).ToString() + "^";
                    else
                        strdr += (Convert.ToBoolean(row[column]) ? 1 : 0).ToString() + "^";
                }
                else
                    strdr += "'" + row[column].ToTrim().Trim().Replace("'", "''") + "'^";
            }

            try
            {
                // Removes the trailing comma from the column list; the value list keeps its last
                // '^'. If every column was skipped, the list is empty, Substring throws, and the
                // catch returns false with the exception text.
                strdc = strdc.Substring(0, strdc.Length - 1);

                switch (IsInsertOrUpdate)
                {
                    case 'I':
                        msg = sqldal.exporttotable(strdc, strdr, TableName, conn, ref iMaxNo);
                        break;
                    case 'U':
                        msg = sqldal.exporttotableUpdate(keyvalue, keycolumn, strdc, strdr, TableName, conn, true);
                        break;
                }

                tag = true;
            }
            catch (Exception err)
            {
                tag = false;
                msg = err.Message;
            }
            return tag;
        }

        #region Reactivate employee master
        /// <summary>
        /// Reactivates a resigned employee under a new number. First ChangeEmployeeID renames
        /// `oldEmpNo` to the row's EMP_NO. The last progression is then loaded, and a REJOIN
        /// progression dated on HIRED_DATE is passed to ReactivateResignedStaff. Reactivation runs
        /// only when ChangeEmployeeID returns 0; otherwise a duplicate-ID message is returned
        /// instead of "Success". When `conn` is null on entry, this method opens the database, owns
        /// the transaction and closes it in finally. Otherwise the caller's connection and
        /// transaction are used and left open.
        /// </summary>
        public string HNFReactivateEmployeeMasterAPI(DataRow dr, string oldEmpNo, AccessToken access)
        {
            EmployeeBAL bal = new EmployeeBAL(conn);
            DbToken dbToken = MiscBAL.initsqlserverDbToken(access);
            string msg = "Success";
            Employee employee = new Employee();
            EmployeeProgression progression = new EmployeeProgression();
            Profile profile = new Profile();
            EmployeeProgressionDAL dalProg = new EmployeeProgressionDAL();

            employee.No = dr["EMP_NO"] != DBNull.Value ? dr["EMP_NO"].ToString().Trim() : "";
            employee.OldNo = oldEmpNo;
            bool closeDb = false;
            try
            {
                if (conn == null)
                {
                    closeDb = true;
                    OpenDB(dbToken);
                    conn.TransBegin();
                }
                int Ind = bal.ChangeEmployeeID(employee, access);
                // A missing hire date gives DateTime's default, year 1 month 1. The pay-group
                // period below then becomes "101" instead of a six-character yyyyMM value.
                DateTime datestart = dr["HIRED_DATE"] != DBNull.Value ? Convert.ToDateTime(dr["HIRED_DATE"].ToString()) : new DateTime();
                profile.Code = "DEFAULT";
                profile.Country.Name = "SINGAPORE";
                progression.Employee.Esetup0.LoginCountry = "SINGAPORE";
                // Finds the employee's latest progression id. LoadCareerByAutoID fills the
                // progression through `ref`, and most organisation fields below are copied from
                // it.
                progression.AutoID = dalProg.GetLastIDByEmpNo(employee, conn);
                bal.LoadCareerByAutoID(ref progression, profile, access);
                employee.Progression = progression;
                employee.Lastupdate_date = DateTime.Now;
                employee.Reason = "Reactivate from Import API.";
                employee.Hireddate = datestart;
                // Period strings are year followed by a two-digit month. The pay-group period
                // comes from the hire date; the employee period comes from the current clock.
                employee.PayGroup.Period.Value = datestart.Year.ToString() + datestart.Month.ToString().PadLeft(2, '0');
                employee.PayGroup.Period.Year = datestart.Year.ToString();
                employee.PayGroup.Code = dr["PAY_GROUP"] != DBNull.Value ? dr["PAY_GROUP"].ToString().Trim() : "STD";
                employee.Period.Value = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString().PadLeft(2, '0');
                employee.Cycle.sCycle = "E";
                employee.JobGrade.Value = employee.Progression.Employee.JobGrade.Value;
                employee.Category.Value = employee.Progression.Employee.Category.Value;
                // Occupation, department, company and pay group come from the import row,
                // defaulting to "NONE", "NONE", "" and "STD" when null. The other organisation
                // fields are carried over from the loaded progression.
                employee.Occupation.Value = dr["OCCUPATION_CODE"] != DBNull.Value ? dr["OCCUPATION_CODE"].ToString().Trim() : "NONE";
                employee.Grade.Value = employee.Progression.Employee.Grade.Value;
                employee.Classification.Value = employee.Progression.Employee.Classification.Value;
                employee.Company.Code = dr["COMPANY_CODE"] != DBNull.Value ? dr["COMPANY_CODE"].ToString().Trim() : "";
                employee.Section.Value = employee.Progression.Employee.Section.Value;
                employee.Division.Value = employee.Progression.Employee.Division.Value;
                employee.CostCenter.Value = employee.Progression.Employee.CostCenter.Value;
                employee.Department.Value = dr["DEPARTMENT_CODE"] != DBNull.Value ? dr["DEPARTMENT_CODE"].ToString().Trim() : "NONE";
                employee.Progression.Code = "REJOIN";
                employee.Progression.ProgressionDate = datestart;
                employee.Progression.PayeffectiveDate = datestart;
                employee.Progression.Employee.Department.Value = dr["DEPARTMENT_CODE"] != DBNull.Value ? dr["DEPARTMENT_CODE"].ToString().Trim() : "NONE";
                employee.Progression.Employee.Occupation.Value = dr["OCCUPATION_CODE"] != DBNull.Value ? dr["OCCUPATION_CODE"].ToString().Trim() : "NONE";
                employee.Progression.LastupdateDate = DateTime.Now;
                // The previous progression's new salary becomes the old salary, BASE_WAGE (0 when
                // blank) becomes the new one, and the increment is the difference. For example,
                // 3000 then 3200 gives an increment of 200.
                employee.Progression.Oldsalary = employee.Progression.Newslary;
                employee.Progression.Newslary = dr["BASE_WAGE"].ToString() == "" ? 0 : Convert.ToDouble(dr["BASE_WAGE"].ToString().Trim());
                employee.Progression.Incrementsalary = employee.Progression.Newslary - employee.Progression.Oldsalary;
                employee.Employment.Employee.No = employee.No;
                employee.Employment.Employment_status = "AC";
                // A non-zero result from ChangeEmployeeID skips reactivation. The commit below
                // still runs when this method owns the transaction.
                if (Ind == 0)
                    bal.ReactivateResignedStaff(employee, access);
                else
                    msg = "Failed to change employee no." + employee.No + " >> Duplicate Employee ID!";

                if (closeDb) { conn.TransCommit(); }
            }
            catch (Exception err)
            {
                // Rollback and close happen only when this method opened the connection. The error
                // is logged and rethrown in both cases.
                if (closeDb) { conn.TransRollback(); }
                Log("Failed to reactivate employee from import.", err);
                throw err;
            }
            finally { if (closeDb) { CloseDB(); } }
            return msg;
        }

        /// <summary>
        /// Reactivates a resigned employee under the same number. It follows the same steps as the
        /// variant above, but without the ID change or the salary fields. Every organisation field
        /// except company and pay group is taken from the last loaded progression. The result is
        /// "Success" unless an exception propagates. Connection and transaction ownership follow
        /// the same rule: opened, committed or rolled back, and closed here only when `conn` was
        /// null on entry.
        /// </summary>
        public string DXEReactivateEmployeeMasterAPI(DataRow dr, AccessToken access)
        {
            EmployeeBAL bal = new EmployeeBAL(conn);
            DbToken dbToken = MiscBAL.initsqlserverDbToken(access);
            string msg = "Success";
            Employee employee = new Employee();
            EmployeeProgression progression = new EmployeeProgression();
            Profile profile = new Profile();
            EmployeeProgressionDAL dalProg = new EmployeeProgressionDAL();

            employee.No = dr["EMP_NO"] != DBNull.Value ? dr["EMP_NO"].ToString().Trim() : "";
            bool closeDb = false;
            try
            {
                if (conn == null)
                {
                    closeDb = true;
                    OpenDB(dbToken);
                    conn.TransBegin();
                }
                // Same hire-date fallback as the variant above: a null HIRED_DATE yields year 1,
                // which also sets the REJOIN progression and pay effective dates.
                DateTime datestart = dr["HIRED_DATE"] != DBNull.Value ? Convert.ToDateTime(dr["HIRED_DATE"].ToString()) : new DateTime();
                profile.Code = "DEFAULT";
                profile.Country.Name = "SINGAPORE";
                progression.Employee.Esetup0.LoginCountry = "SINGAPORE";
                progression.AutoID = dalProg.GetLastIDByEmpNo(employee, conn);
                bal.LoadCareerByAutoID(ref progression, profile, access);
                employee.Progression = progression;
                employee.Lastupdate_date = DateTime.Now;
                employee.Reason = "Reactivate from Import API.";
                employee.Hireddate = datestart;
                employee.PayGroup.Period.Value = datestart.Year.ToString() + datestart.Month.ToString().PadLeft(2, '0');
                employee.PayGroup.Period.Year = datestart.Year.ToString();
                employee.PayGroup.Code = dr["PAY_GROUP"] != DBNull.Value ? dr["PAY_GROUP"].ToString().Trim() : "STD";
                employee.Period.Value = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString().PadLeft(2, '0');
                employee.Cycle.sCycle = "E";
                employee.JobGrade.Value = employee.Progression.Employee.JobGrade.Value;
                employee.Category.Value = employee.Progression.Employee.Category.Value;
                employee.Occupation.Value = employee.Progression.Employee.Occupation.Value;
                employee.Grade.Value = employee.Progression.Employee.Grade.Value;
                employee.Classification.Value = employee.Progression.Employee.Classification.Value;
                employee.Company.Code = dr["COMPANY_CODE"] != DBNull.Value ? dr["COMPANY_CODE"].ToString().Trim() : "";
                employee.Section.Value = employee.Progression.Employee.Section.Value;
                employee.Division.Value = employee.Progression.Employee.Division.Value;
                employee.CostCenter.Value = employee.Progression.Employee.CostCenter.Value;
                // Department and occupation come from the last progression here, not from the
                // import row.
                employee.Department.Value = employee.Progression.Employee.Department.Value;
                employee.Progression.Code = "REJOIN";
                employee.Progression.ProgressionDate = datestart;
                employee.Progression.PayeffectiveDate = datestart;
                employee.Progression.LastupdateDate = DateTime.Now;
                employee.Employment.Employee.No = employee.No;
                employee.Employment.Employment_status = "AC";
                // Reactivation always runs here, since no employee-number change can block it.
                bal.ReactivateResignedStaff(employee, access);

                if (closeDb) { conn.TransCommit(); }
            }
            catch (Exception err)
            {
                if (closeDb) { conn.TransRollback(); }
                Log("Failed to reactivate employee from import.", err);
                throw err;
            }
            finally { if (closeDb) { CloseDB(); } }
            return msg;
        }
        #endregion
    }
}
