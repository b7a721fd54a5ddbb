/*
 * Imports one batch of API-supplied rows into the payroll table named by tablename. It builds a
 * bracketed column list once, turns each row into a caret-separated list of SQL literals, and
 * decides per row whether a matching record already exists. It then either writes a generic insert
 * through exporttotable or a generic update through exporttotableUpdate, keyed by the positional
 * Key_Columns and Key_Values slots. Around that write, table-specific blocks call follow-up
 * routines for employees, career progression, terminations, banks, addresses, allowances, codes
 * and cost centres. A row's outcome is written into its IMPORT_STATUS and IMPORT_MESSAGE cells,
 * and the text returned by the data calls collects in insert_sql, which errMsg receives at the
 * end.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using EpayrollServiceLibrary;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class ExportImportBAL : BaseBAL, IExportImportBAL
    {
        /// <summary>
        /// Works in three phases: a whole-table pass that builds the column list and may reflow
        /// addresses, a per-row pass that gathers key values, checks for an existing record and
        /// writes it, and the marking of each row's outcome. dt is both input and output, because
        /// each row's IMPORT_STATUS and IMPORT_MESSAGE cells are overwritten, so the table must
        /// already carry those two columns. importExcelHeader and token are used only by the
        /// employee audit insert and the employee and allowance update audit.
        /// </summary>
        public void ImportApiStandard(PHeader pheader, ref DataTable dt, ref string errMsg, DataTable importExcelHeader, string tablename, DbConnect db, AccessTokenDB accesstoken, DbToken token)
        {
            // empBAL and sqlDAL are created once and shared by every row. sqlDAL performs the
            // generic insert and update writes, and the text those calls return is appended to
            // insert_sql.
            EmployeeBAL empBAL = new EmployeeBAL(db);
            SQLDAL sqlDAL = new SQLDAL();
            // ex_str is the comma-separated, bracket-quoted column list, and it pairs position by
            // position with val_str. Any column left out of one must be left out of the other, or
            // the generic writes receive lists that do not line up.
            string ex_str = "";
            // insert_sql collects the text returned by the write calls across all rows and becomes
            // errMsg in the finally block. The outer catch replaces it with a single error line.
            string insert_sql = "";
            string updatesql = "";
            // val_str holds one row's values as SQL literals, each followed by a caret. For
            // example, a filled cell and a blank cell give 'A01'^null^. It is cleared at the start
            // of every row.
            string val_str = "";
            // These are positional key slots for the update: Key_Columns[k] names a key column and
            // Key_Values[k] holds its value. They are allocated once for the whole import and
            // overwritten slot by slot by the table-specific blocks. The blocks here use slots 0
            // to 3 at most.
            string[] Key_Values = new string[5];
            string[] Key_Columns = new string[5];
            string empCountry = string.Empty;
            string empPersonalEmail = string.Empty;
            string empEmgCountry = string.Empty;
            string empOverseaCountry = string.Empty;
            string empSpouseCountry = string.Empty;
            string empEmgCountry2 = string.Empty;
            // This is set during the column scan when an EMPLOYEE import has exactly two columns
            // and one of them is E_PASS. It sends E_PASS through the encryption step and
            // suppresses the generic insert and the employee follow-up calls. The generic update
            // still runs.
            bool ePassOnly = false;
            // This holds the header COUNTRY. It is passed to UpdateCareerByEmployeeTable after an
            // employee update and to UpdateBankInfo on the interface bank path.
            string AssignInterfaceCompany = pheader.COUNTRY;
            string CustomizeCompany = pheader.CUSTOMIZE_COMPANY;
            // Row outcome code: 1 sends the row down the insert branch and 2 down the update
            // branch. It is reset at the start of each row and recomputed from isEmpNoExist before
            // writing.
            int UpdateStatus = 0;
            int total_col = dt.Columns.Count;
            string globalType = "";
            string globalAction = "";
            // IsShiftWorker and PhotoByte are declared outside the row loop. They keep the last
            // value read until a later row that carries the column overwrites them.
            string IsShiftWorker = string.Empty;
            byte[] PhotoByte = null;
            // The token user is recorded in the career-progression and code audits and passed to
            // the interface bank update.
            string importUser = accesstoken.User;
            int IsAPITermination = 0;

            // The token user is copied into AuditUser before any row is processed, so the value is
            // already set for every call made below.
            AuditUser = accesstoken.User;

            try
            {
                // One ImportModuleDAL and one setup DAL serve the whole import. The setup DAL is
                // used again for the remove_termination_emp_api setting during employee updates.
                ImportModuleDAL importDAL = new ImportModuleDAL();
                ESETUP0DAL p_oESETUP0DAL = new ESETUP0DAL();

                // Setup parameters are read once, before the rows are processed.
                // donot_autofill_confirmation_on is passed unchanged to
                // UpdateCareerByEmployeeTable. A disabled_name_zh value of "1" suppresses the
                // Chinese-name update after an employee update.
                string disabledNoAutolowerEmailaddr = p_oESETUP0DAL.LoadSetupParam(new ESetup0 { Category = "ePayroll", Param = "no_autolower_emailadd" }, db);
                string donot_autofill_confirmation_on = p_oESETUP0DAL.LoadSetupParam(new ESetup0 { Category = "ePayroll", Param = "donot_autofill_confirmation_on" }, db);
                string disable_name_zh = p_oESETUP0DAL.LoadSetupParam(new ESetup0 { Category = "ePayroll", Param = "disabled_name_zh" }, db);

                if (!string.IsNullOrEmpty(disabledNoAutolowerEmailaddr) && (disabledNoAutolowerEmailaddr.Contains("0") || disabledNoAutolowerEmailaddr.Contains("1")))
                {
                    IsAPITermination = Convert.ToInt32(disabledNoAutolowerEmailaddr);
                }
                else
                {
                    IsAPITermination = 0;
                }

                // Builds the column list once for all rows. For EMPLOYEE, the country, personal
                // email, shift worker and photograph columns are left out, because the row loop
                // stores them in variables and passes them to dedicated calls instead of the
                // generic write. The two status columns are left out for every table.
                foreach (DataColumn col in dt.Columns)
                {
                    if (tablename=="EMPLOYEE")
                    {
                        if (!(col.ColumnName=="ADDR_COUNTRY")
                            && !(col.ColumnName=="PERSONAL_EMAIL")
                            && !(col.ColumnName=="EMG_COUNTRY")
                            && !(col.ColumnName=="OVERSEA_COUNTRY")
                            && !(col.ColumnName=="SPOUSE_COUNTRY")
                            && !(col.ColumnName=="EMG_COUNTRY2")
                            && !(col.ColumnName=="SHIFT_WORKER")
                            && !(col.ColumnName == "PHOTOGRAPH"))
                        {
                            // The two-column test counts every column of dt. So the flag is set
                            // only when E_PASS sits next to exactly one other column in the whole
                            // table.
                            if (dt.Columns.Count == 2 && col.ColumnName.Trim().ToUpper() == "E_PASS") ePassOnly = true;
                            // If not these fields, continue to run else skip
                        }
                        else continue;
                    }

                    if (col.ColumnName == "IMPORT_STATUS" || col.ColumnName == "IMPORT_MESSAGE") //WFLOW013 - Column Check - Skip
                    { //as the imported excel create 2 new columns
                        continue;
                    }
                    else
                    {
                        // Each kept column is appended in bracket-quoted form with a trailing
                        // comma. The last comma is removed after the loop.
                        ex_str += (BracketColumnName(col.ColumnName) + ",");

                        if (tablename == "EXRATE" && col.ColumnName == "CURR")
                        {
                            updatesql += "[CURR] " + col.Caption.ToString() + ",";
                        }
                        else if (tablename == "EXRATE" && col.ColumnName == "EX_RATE")
                        {
                            updatesql += "[EX_RATE] " + col.Caption.ToString() + ",";
                        }
                        else if (tablename == "EXRATE" && col.ColumnName == "EXCODE")
                        {
                            updatesql += "[EXCODE] " + col.Caption.ToString() + ",";
                        }
                        else if (tablename == "EXRATE" && col.ColumnName == "PERIOD")
                        {
                            updatesql += "[PERIOD] " + col.Caption.ToString() + ",";
                        }
                        else
                        {
                            updatesql += BracketColumnName(col.ColumnName.ToString()) + " ,";
                        }
                    }
                }

                // Removes the trailing comma from the column list. If no column survived the
                // filter, ex_str is empty, Substring gets a negative length, and the exception
                // reaches the outer catch. For the interface value tested here, the list is
                // cleared instead, because it is rebuilt inside the row loop from the non-empty
                // cells only.
                if (pheader.InterfaceCompanies != "Oracle")
                {
                    updatesql = updatesql.Substring(0, updatesql.Length - 1);
                    ex_str = ex_str.Substring(0, ex_str.Length - 1);
                }
                else
                {
                    updatesql = "";
                    ex_str = "";
                }                

                /*ultipro */
                if (CustomizeCompany.ToLower() == "ultipro" && tablename.Trim().ToUpper() == "EMPLOYEE")
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        string empaddr1 = string.Empty;
                        string empaddr2 = string.Empty;
                        string empaddr3 = string.Empty;
                        string empaddr1d = string.Empty;
                        string empaddr2d = string.Empty;
                        string empaddr3d = string.Empty;
                        string addtemp1 = "";
                        string addtemp2 = "";
                        //ADDR 1-3
                        if (dt.Columns.Contains("ADDR1"))
                        {
                            // Example: a 62-character ADDR1 keeps its first 50 characters and
                            // leaves the remaining 12 in addtemp2 for ADDR2. A line of 50
                            // characters or fewer leaves addtemp2 empty.
                            empaddr1 = dr["ADDR1"].ToString().Trim();
                            if (empaddr1.Length > 50)
                            {
                                addtemp1 = empaddr1.Substring(0, 50);
                                addtemp2 = empaddr1.Substring(50, empaddr1.Length - 50);
                                empaddr1 = addtemp1;
                            }
                            dr["ADDR1"] = empaddr1.Trim();
                        }

                        if (dt.Columns.Contains("ADDR2"))
                        {
                            // The carried text is joined to the front of the original ADDR2 with a
                            // space between them; when nothing was carried, the final Trim removes
                            // the leading space. If ADDR2 is absent, addtemp2 still holds ADDR1's
                            // overflow, and that text is carried straight into ADDR3.
                            empaddr2 = dr["ADDR2"].ToString().Trim();
                            empaddr2 = addtemp2 + " " + empaddr2;
                            // The length test uses the trimmed text. The 50-character cut then
                            // splits the joined text, and the remainder moves on to ADDR3.
                            if (empaddr2.Trim().Length > 50)
                            {
                                addtemp1 = empaddr2.Substring(0, 50);
                                addtemp2 = empaddr2.Substring(50, empaddr2.Length - 50);
                                empaddr2 = addtemp1;
                            }
                            dr["ADDR2"] = empaddr2.Trim();
                        }

                        if (dt.Columns.Contains("ADDR3"))
                        {
                            // ADDR3 takes the carry from the line above and is cut to 50
                            // characters with nothing carried further, so any excess is lost.
                            empaddr3 = dr["ADDR3"].ToString().Trim();
                            empaddr3 = addtemp2 + " " + empaddr3;
                            if (empaddr3.Trim().Length > 50)
                            {
                                addtemp1 = empaddr3.Substring(0, 50);
                                empaddr3 = addtemp1;
                            }
                            dr["ADDR3"] = empaddr3.Trim();
                        }
                        //Emergency Addr 1-3
                        addtemp1 = string.Empty;
                        // Both carry buffers are cleared so that overflow from the home address
                        // never reaches the emergency lines. Those lines then follow the same
                        // three-line, 50-character reflow.
                        addtemp2 = string.Empty;
                        if (dt.Columns.Contains("EMG_ADDRESS1"))
                        {
                            empaddr1 = dr["EMG_ADDRESS1"].ToString().Trim();
                            if (empaddr1.Length > 50)
                            {
                                addtemp1 = empaddr1.Substring(0, 50);
                                addtemp2 = empaddr1.Substring(50, empaddr1.Length - 50);
                                empaddr1 = addtemp1;
                            }
                            dr["EMG_ADDRESS1"] = empaddr1.Trim();
                        }

                        if (dt.Columns.Contains("EMG_ADDRESS2"))
                        {
                            empaddr2 = dr["EMG_ADDRESS2"].ToString().Trim();
                            empaddr2 = addtemp2 + " " + empaddr2;
                            if (empaddr2.Trim().Length > 50)
                            {
                                addtemp1 = empaddr2.Substring(0, 50);
                                addtemp2 = empaddr2.Substring(50, empaddr2.Length - 50);
                                empaddr2 = addtemp1;
                            }
                            dr["EMG_ADDRESS2"] = empaddr2.Trim();
                        }

                        if (dt.Columns.Contains("EMG_ADDRESS3"))
                        {
                            // The third emergency line reuses the empaddr1 variable but follows
                            // the same rule as ADDR3: the carry goes in front, the text is cut at
                            // 50 characters, and the rest is dropped.
                            empaddr1 = dr["EMG_ADDRESS3"].ToString().Trim();
                            empaddr1 = addtemp2 + " " + empaddr1;
                            if (empaddr1.Trim().Length > 50)
                            {
                                addtemp1 = empaddr1.Substring(0, 50);
                                empaddr1 = addtemp1;
                            }
                            dr["EMG_ADDRESS3"] = empaddr1.Trim();
                        }
                        // AcceptChanges commits the reflowed values as the rows' current original
                        // values, so the import loop below reads the wrapped text.
                        dt.AcceptChanges();
                    }

                }

                // Main pass, one iteration per row. Everything inside runs under the row-level
                // try, so a failing row is marked Fail and the loop moves on. Writes already made
                // for that row are not undone by the row handler.
                foreach (DataRow dr in dt.Rows)
                {
                    try
                    {
                        string s_EmpNo = string.Empty;
                        string s_PayGroup = string.Empty;
                        string AccountNo = string.Empty;
                        bool IsPhotoExist = false;
                        bool isSalaryUpdate = false;
                        string salaryfieldUpdate = string.Empty;
                        bool isBank = false;
                        string BankAcNo = string.Empty;
                        string BankID = string.Empty;
                        string BankBranch = string.Empty;
                        bool isEmpTerminationDateEmpty = false;
                        bool IsPersonalEmailContain = false;
                        EMPPROS_KEY EmpProsKey = new EMPPROS_KEY();
                        UpdateStatus = 0;
                        EmpProsKey = new EMPPROS_KEY();
                        EMP_ALW_OBJECT obj_AlwKey = new EMP_ALW_OBJECT();
                        EMPMISC_OBJ obj_MiscKey = new EMPMISC_OBJ();
                        IRDX8A_OBJ objIR8AKey = new IRDX8A_OBJ();
                        CODE_OBJ objCodeKey = new CODE_OBJ();
                        EMPLOYMENT_OBJ objEmpmtKey = new EMPLOYMENT_OBJ();
                        FAMILY_OBJ objFamilyKey = new FAMILY_OBJ();
                        EXRATE_OBJ objExRateKey = new EXRATE_OBJ();
                        ShareOptions objAppd8BKey = new ShareOptions();
                        LeaveBenefitScheme objLevBefKey = new LeaveBenefitScheme();
                        IR8A_ADJ_OBJ objIR8AADJKey = new IR8A_ADJ_OBJ();
                        CALENDAR_OBJ objCalendarKey = new CALENDAR_OBJ();
                        CostCentreAllocation objCostCenterKey = new CostCentreAllocation();
                        Bank objBankKey = new Bank();
                        String allowCode = "";
                        String s_Year = "";
                        Address objAddress = new Address();
                        Boolean isAddrCountry = false;
                        Boolean isAddrContact = false;
                        Boolean isEmpAddr = false;
                        Boolean isEmpAddr6 = false;
                        bool isEmpNoExist = false;
                        bool isEmpnoExistTermTBL = false;
                        bool isEmpTerminationDate = false;
                        bool isAccNo = false;
                        string errormessage = string.Empty;
                        empCountry = string.Empty;
                        empEmgCountry = string.Empty;
                        empEmgCountry2 = string.Empty;
                        empSpouseCountry = string.Empty;
                        empOverseaCountry = string.Empty;
                        empPersonalEmail = string.Empty;
                        val_str = string.Empty;
                        int emppros_key = 0;
                        int isSubReasonCodeExist = 0;
                        int isProCodeExist = 0;
                        Search objSearch = new Search();
                        List<Search> lSearch = new List<Search>();
                        bool hasrecord = false;
                        SQLDAL objDAL = new SQLDAL();
                        string empnofieldname = string.Empty;
                        // Chooses the employee-number column name that the bank and address blocks
                        // use. When several of these columns exist, the last matching test wins,
                        // so EMP_CODE beats EMPCODE, EMPCODE beats EMPNO, and EMPNO beats EMP_NO.
                        if (dt.Columns.Contains("EMP_NO")) empnofieldname = "EMP_NO";
                        if (dt.Columns.Contains("EMPNO")) empnofieldname = "EMPNO";
                        if (dt.Columns.Contains("EMPCODE")) empnofieldname = "EMPCODE";
                        if (dt.Columns.Contains("EMP_CODE")) empnofieldname = "EMP_CODE";

                        DataTable dtresult = new DataTable();
                        string AppliedExpId = string.Empty, ExpItemId = string.Empty, tref_emp_no = string.Empty, tref_field = string.Empty, tref_period = string.Empty, tref_cycle = string.Empty;

                        // Walks every column of the row by index, using total_col taken before the
                        // loop; no column is added to dt afterwards, so the count stays valid.
                        // Each cell goes to the special-column path, the non-empty path or the
                        // blank path. Each path both records key data for the checks after the
                        // loop and keeps val_str aligned with the column list.
                        for (int i = 0; i != total_col; i++) //WFLOW011 Loop to map with Import Get Employee Information
                        {
                            
                            // For EMPLOYEE, the columns left out of ex_str are captured here,
                            // before the blank test, so they are kept even when empty. continue
                            // keeps them out of val_str, which preserves the column-to-value
                            // pairing.
                            if (tablename.Trim().ToUpper() == "EMPLOYEE")
                            {
                                if (dt.Columns[i].ColumnName.Trim().ToUpper() == "ADDR_COUNTRY")
                                {
                                    empCountry = dr[i].ToString();
                                    continue;
                                }
                                if (dt.Columns[i].ColumnName.Trim().ToUpper() == "PERSONAL_EMAIL")
                                {
                                    IsPersonalEmailContain = true;
                                    empPersonalEmail = dr[i].ToString();
                                    continue;
                                }
                                if (dt.Columns[i].ColumnName.Trim().ToUpper() == "EMG_COUNTRY")
                                {
                                    empEmgCountry = dr[i].ToString();
                                    continue;
                                }
                                if (dt.Columns[i].ColumnName.Trim().ToUpper() == "OVERSEA_COUNTRY")
                                {
                                    empOverseaCountry = dr[i].ToString();
                                    continue;
                                }
                                if (dt.Columns[i].ColumnName.Trim().ToUpper() == "SPOUSE_COUNTRY")
                                {
                                    empSpouseCountry = dr[i].ToString();
                                    continue;
                                }
                                if (dt.Columns[i].ColumnName.Trim().ToUpper() == "EMG_COUNTRY2")
                                {
                                    empEmgCountry2 = dr[i].ToString();
                                    continue;
                                }
                                if (dt.Columns[i].ColumnName.Trim().ToUpper() == "SHIFT_WORKER")
                                {
                                    IsShiftWorker = dr[i].ToString();
                                    continue;
                                }
                                if (dt.Columns[i].ColumnName.Trim().ToUpper() == "PHOTOGRAPH")
                                {
                                    // A DataRow cell is never a null reference. A DBNull or
                                    // non-binary value becomes null through the as cast, while
                                    // IsPhotoExist is still set, so the photo update is later
                                    // called with null.
                                    PhotoByte = dr[i] == null ? null : dr[i] as byte[];
                                    IsPhotoExist = true;
                                    continue;
                                }
                            }

                            // Non-blank cells (after Trim) go through key gathering and literal
                            // building. Blank cells fall to the else branch, which normally writes
                            // null.
                            if (dr[i].ToString().Trim() != "")
                            {
                                if (dt.Columns[i].ColumnName == "IMPORT_STATUS" || dt.Columns[i].ColumnName == "IMPORT_MESSAGE") //WFLOW014 - Column Check - Skip
                                {//as the imported excel create 2 new columns, just skip
                                    continue;
                                }
                                // For the interface value tested here, column names are added to
                                // ex_str per row and only for non-blank cells. This matches the
                                // blank branch, which skips blank cells for that interface.
                                if (pheader.InterfaceCompanies == "Oracle")
                                {
                                    ex_str += (BracketColumnName(dt.Columns[i].ColumnName) + ",");
                                }

                                if (tablename.Trim().ToUpper() == "EMPLOYEE") //WFLOW015 - Column Check - EMPLOYEE
                                {
                                    // A termination date later than the sentinel date in the
                                    // comparison marks the row as terminating. The code reads
                                    // dr["EMP_NO"] by name, so an EMPLOYEE row with a termination
                                    // date must also carry an EMP_NO column.
                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == "TERMINATION_DATE") //WFLOW015a
                                    {
                                        if (!String.IsNullOrEmpty(dr[i].ToString()))
                                        {
                                            // Convert.ToDateTime throws on text it cannot parse,
                                            // which fails only this row.
                                            if (Convert.ToDateTime(dr[i]) > Convert.ToDateTime("1900-01-01"))
                                            {
                                                s_EmpNo = dr["EMP_NO"].ToString(); //WFLOW016 - Table File STANDARD or DXE
                                                isEmpTerminationDate = true;
                                                isEmpNoExist = true;
                                                objSearch.SearchParam = s_EmpNo;
                                                objSearch.SearchType = "EMP_NO";
                                                lSearch.Add(objSearch);
                                                // isEmpNoExist is forced true, so the update path is
                                                // taken. If no EMPLOYEE record exists,
                                                // isEmpnoExistTermTBL is set; this also opens the
                                                // insert branch and stops the generic update for the
                                                // row.
                                                hasrecord = objDAL.HasRecord(db, lSearch, "EMPLOYEE");
                                                if (!hasrecord)
                                                {
                                                    isEmpnoExistTermTBL = true;
                                                }
                                                // The search list and search object are replaced
                                                // after each lookup so the next lookup does not
                                                // inherit this one's criteria.
                                                lSearch = new List<Search>();
                                                objSearch = new Search();
                                            }
                                        }
                                    }

                                    // The EMP_NO cell becomes key slot 0 and is looked up. An
                                    // existing employee sets isEmpNoExist and supplies the stored
                                    // PAY_GROUP, upper-cased, for the career update that follows
                                    // an update.
                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == "EMP_NO") //WFLOW015b
                                    {
                                        s_EmpNo = dr[i].ToString(); //WFLOW016
                                        Key_Columns[0] = "EMP_NO";
                                        Key_Values[0] = s_EmpNo;
                                        objSearch.SearchParam = s_EmpNo;
                                        objSearch.SearchType = "EMP_NO";
                                        lSearch.Add(objSearch);
                                        var emp_info = objDAL.HasRecord_Dt(db, lSearch, "EMPLOYEE");
                                        if (emp_info != null && emp_info.Rows.Count > 0)
                                        {
                                            isEmpNoExist = true;
                                            s_PayGroup = emp_info.Rows[0]["PAY_GROUP"].ToString().Trim().ToUpper();
                                        }
                                        lSearch = new List<Search>();
                                        objSearch = new Search();
                                    }

                                    // Counts the filled reason and sub-reason columns. Only a
                                    // count of 2, meaning both are present and filled, is passed
                                    // as true to ImportTerminationRecord.
                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == "SUB_REASON_TERMINATE_CODE")
                                    {
                                        isSubReasonCodeExist++;
                                    }
                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == "REASON_TERMINATE_CODE")
                                    {
                                        isSubReasonCodeExist++;
                                    }
                                }

                                // For TERMINATION, a date past the sentinel builds a two-part key:
                                // EMP_NO plus the date as yyyy-MM-dd. This key serves both the
                                // lookup and update key slots 0 and 1. If no termination with that
                                // pair exists, isEmpNoExist is reset and the row is inserted.
                                if (tablename.Trim().ToUpper() == "TERMINATION") //WFLOW015 - Column Check - TERMINATION
                                {
                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == "TERMINATION_DATE") //WFLOW015a
                                    {
                                        if (!String.IsNullOrEmpty(dr[i].ToString()))
                                        {
                                            if (Convert.ToDateTime(dr[i]) > Convert.ToDateTime("1900-01-01"))
                                            {
                                                s_EmpNo = dr["EMP_NO"].ToString(); //WFLOW016 - Table File STANDARD or DXE
                                                isEmpTerminationDate = true;
                                                isEmpNoExist = true;
                                                objSearch.SearchParam = s_EmpNo;
                                                objSearch.SearchType = "EMP_NO";
                                                lSearch.Add(objSearch);

                                                Key_Values[0] = s_EmpNo; Key_Columns[0] = "EMP_NO";

                                                objSearch = new Search();
                                                objSearch.SearchParam = Convert.ToDateTime(dr[i]).ToString("yyyy-MM-dd");
                                                objSearch.SearchType = "TERMINATION_DATE";
                                                lSearch.Add(objSearch);
                                                Key_Values[1] = Convert.ToDateTime(dr[i]).ToString("yyyy-MM-dd"); Key_Columns[1] = "TERMINATION_DATE";

                                                hasrecord = objDAL.HasRecord(db, lSearch, "TERMINATION");
                                                if (!hasrecord)
                                                {
                                                    isEmpNoExist = false;
                                                }
                                                lSearch = new List<Search>();
                                                objSearch = new Search();
                                            }
                                        }
                                    }
                                }

                                // For EMP_PROS, the cells are collected into EmpProsKey. Dates and
                                // salaries are converted directly, so a value that is not a date
                                // or not a number fails the row.
                                if (tablename.Trim().ToUpper() == "EMP_PROS") //WFLOW015 - Column Check - EMP_PROS
                                {
                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == "PROGRESSION_DATE") //WFLOW015a
                                    { EmpProsKey.PROGRESSION_DATE = Convert.ToDateTime(dr[i]); }
                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == "PAY_EFFECTIVE_DATE") //WFLOW015aa
                                    { EmpProsKey.PAY_EFFECTIVE_DATE = Convert.ToDateTime(dr[i]); }
                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == "EMP_NO") //WFLOW015b
                                    { EmpProsKey.EMP_NO = dr[i].ToString(); } //WFLOW017
                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == "CODE") //WFLOW015c
                                    { EmpProsKey.CODE = dr[i].ToString(); }
                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == "COMPANYCODE") //WFLOW015d
                                    { EmpProsKey.COMPANYCODE = dr[i].ToString(); }
                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == "NEW_SALARY") //WFLOW015e
                                    { EmpProsKey.NEW_SALARY = dr[i].ToString() == string.Empty ? 0 : Convert.ToDouble(dr[i]); }
                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == "OLD_SALARY") //WFLOW015f
                                    { EmpProsKey.OLDSALARY = dr[i].ToString() == string.Empty ? 0 : Convert.ToDouble(dr[i]); }
                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == "INCREMENT_AMT") //WFLOW015g
                                    { EmpProsKey.INCREMENT = dr[i].ToString() == string.Empty ? 0 : Convert.ToDouble(dr[i]); }
                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == "PAY_GROUP") //WFLOW015i
                                    { EmpProsKey.PAY_GROUP = dr[i].ToString(); }
                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == "DEPARTMENT") //WFLOW015j
                                    { EmpProsKey.DEPARTMENT = dr[i].ToString(); }
                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == "COST_CENTRE") //WFLOW015k
                                    { EmpProsKey.COST_CENTRE = dr[i].ToString(); }
                                    // CODE is tested twice: once to fill EmpProsKey.CODE and once
                                    // to count it. isProCodeExist reaches 2 only when both CODE
                                    // and SUB_PRO_CODE are filled, and that triggers
                                    // UpdateSubCodeByCareer after the career progression import.
                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == "SUB_PRO_CODE")
                                    {
                                        isProCodeExist++;
                                    }
                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == "CODE")
                                    {
                                        isProCodeExist++;
                                    }
                                }

                                // For EMP_PAYITEM_MY, a filled EPF_ACC_NO is kept for
                                // UpdateCpfReference. A filled EMP_NO sets isEmpNoExist without
                                // any lookup, so such rows always take the update path, with
                                // EMP_NO in key slot 0.
                                if (tablename.Trim().ToUpper() == "EMP_PAYITEM_MY") //WFLOW015 - Column Check - EMP_PAYITEM_MY
                                {
                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == "EPF_ACC_NO") //WFLOW015o
                                    {
                                        AccountNo = dr[i].ToString();
                                        isAccNo = true;
                                    }
                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == "EMP_NO") //WFLOW015a
                                    {
                                        s_EmpNo = dr[i].ToString(); //WFLOW016
                                        isEmpNoExist = true;
                                        Key_Columns[0] = "EMP_NO";
                                        Key_Values[0] = s_EmpNo;
                                    }
                                }

                                // For EMP_ALW, the identifying fields are gathered into
                                // obj_AlwKey. The dates feed the key slots and, for the
                                // customize-company value tested after the loop, the end-dating of
                                // older allowance rows.
                                if (tablename.Trim().ToUpper() == "EMP_ALW") //WFLOW015 - Column Check - EMP_ALW
                                {
                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == "EMP_NO") //WFLOW015b
                                    { obj_AlwKey.EMP_NO = dr[i].ToString(); } //WFLOW018
                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == "ALLOW_CODE") //WFLOW015c
                                    { obj_AlwKey.ALLOW_CODE = dr[i].ToString(); }
                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == "EFFDATE") //WFLOW015d
                                    {
                                        if (dr[i].ToString().Trim() != string.Empty)
                                            obj_AlwKey.EFFDATE = Convert.ToDateTime(dr[i].ToString()); //WFLOW018
                                        else obj_AlwKey.EFFDATE = new DateTime();
                                    }
                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == "STARTDATE") //WFLOW015d
                                    {
                                        if (dr[i].ToString().Trim() != string.Empty)
                                            obj_AlwKey.STARTDATE = Convert.ToDateTime(dr[i].ToString()); //WFLOW018
                                        else obj_AlwKey.STARTDATE = new DateTime();
                                    }
                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == "ENDDATE") //WFLOW015d
                                    {
                                        if (dr[i].ToString().Trim() != string.Empty)
                                            obj_AlwKey.ENDDATE = Convert.ToDateTime(dr[i].ToString()); //WFLOW018
                                        else obj_AlwKey.ENDDATE = new DateTime();
                                    }
                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == "IS_PAY_MONTHLY") //WFLOW015d0
                                    { obj_AlwKey.IS_PAY_MONTHLY = dr[i].ToString().Trim(); }
                                }

                                // EMPLOYMISC needs only the employee number, and the block after
                                // the loop always treats these rows as updates.
                                if (tablename.Trim().ToUpper() == "EMPMISC") //WFLOW015 - Column Check - EMPMISC
                                {
                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == "EMP_NO") //WFLOW015b
                                    { obj_MiscKey.EMP_NO = dr[i].ToString(); } //WFLOW018
                                }
                                // CODE and CATEGORY together identify a code record, and whether
                                // it exists is checked after the column loop.
                                if (tablename.Trim().ToUpper() == "CODE") //WFLOW015 - Column Check - CODE
                                {
                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == "CODE") //WFLOW015b
                                    { objCodeKey.CODE = dr[i].ToString(); } //WFLOW018
                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == "CATEGORY") //WFLOW015b
                                    { objCodeKey.CATEGORY = dr[i].ToString(); } //WFLOW018
                                }

                                // For ALLOWNCE, the allowance code and YEAR form the key that is
                                // checked after the loop.
                                if (tablename.Trim().ToUpper() == "ALLOWNCE") //WFLOW015 - Column Check - ALLOWNCE
                                {
                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == "ALLOW_CODE") //WFLOW015b
                                    { allowCode = dr[i].ToString(); } //WFLOW018
                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == "YEAR") //WFLOW015b
                                    { s_Year = dr[i].ToString(); } //WFLOW018
                                }

                                // For EMPLOYMT, the employee, the status and (outside one
                                // interface) the effective date form the lookup key used after the
                                // loop.
                                if (tablename.Trim().ToUpper() == "EMPLOYMT") //WFLOW015 - Column Check - EMPLOYMT
                                {
                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == "EMP_NO") //WFLOW015b
                                    { objEmpmtKey.EMP_NO = dr[i].ToString(); } //WFLOW018
                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == "EMPLOYMENT_STATUS") //WFLOW015c
                                    { objEmpmtKey.EMPLOYMENT_STATUS = dr[i].ToString(); }
                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == "EFFECTIVE_DATE") //WFLOW015d
                                    {
                                        if (dr[i].ToString().Trim() != string.Empty)
                                            objEmpmtKey.EFFECTIVE_DATE = Convert.ToDateTime(dr[i].ToString()); //WFLOW018
                                        else objEmpmtKey.EFFECTIVE_DATE = new DateTime();
                                    }
                                }

                                // Appends the cell as a SQL literal. When ePassOnly is set, E_PASS
                                // is skipped here and written by the encryption block below. Every
                                // other cell takes one of the branches that follow.
                                if (!ePassOnly || !(dt.Columns[i].ColumnName.Trim().ToUpper() == "E_PASS"))
                                {
                                    // For the interface value tested here, DateTime-typed columns
                                    // are written as date-only yyyy-MM-dd text.
                                    if (pheader.InterfaceCompanies == "Oracle" && dt.Columns[i].DataType.Name == "DateTime")
                                    {
                                        if (dr[i].ToString().Trim() != string.Empty)
                                            val_str += "'" + Convert.ToDateTime(dr[i].ToString().Trim().Replace("'", "''")).ToString("yyyy-MM-dd") + "'^";
                                    }
                                    else if (dt.Columns[i].ColumnName.Trim().ToUpper() == "MODIFIED_DATE") //WFLOW019
                                        val_str += "'" + Convert.ToDateTime(dr[i]).ToString("yyyy-MM-dd HH:mm:ss").Trim().Replace("'", "''") + "'^";
                                    else if (dt.Columns[i].ColumnName.Trim().ToUpper() == "EMP_NATIVE_NAME" && dr[i].ToString().Trim() != "")
                                        val_str += "N'" + dr[i].ToString().Trim().Replace("'", "''") + "'^";
                                    else if (dt.Columns[i].ColumnName.Trim().ToUpper() == "EMP_NAME_ZH" && dr[i].ToString().Trim() != "")
                                        val_str += "N'" + dr[i].ToString().Trim().Replace("'", "''") + "'^";
                                    else
                                        val_str += "'" + dr[i].ToString().Trim().Replace("'", "''") + "'^";
                                }

                                // E_PASS in ePassOnly mode: PwdEncrypt "1" selects
                                // RijndaelEncrypt; PwdEncrypt "2" or EncryptEPass selects
                                // AesEncrypt; any other setting keeps the plain value. Both
                                // encrypt calls receive the text after the quotes are doubled.
                                if (ePassOnly && dt.Columns[i].ColumnName.Trim().ToUpper() == "E_PASS") //WFLOW020
                                {
                                    string insertPass = dr[i].ToString().Trim().Replace("'", "''"); //WFLOW020a
                                    string strEncryptPwd = string.Empty;
                                    if (pheader.PwdEncrypt == "1") //WFLOW021
                                    {
                                        RijndaelEncrypt objEncrypt = new RijndaelEncrypt();
                                        strEncryptPwd = objEncrypt.Encrypting(dr[i].ToString().Trim().Replace("'", "''"));//WFLOW021a
                                    }
                                    else if (pheader.EncryptEPass || pheader.PwdEncrypt == "2")//WFLOW022
                                        strEncryptPwd = Lorrerex.Misc.Utils.EncryptUtil.AesEncrypt(dr[i].ToString().Trim().Replace("'", "''"));//WFLOW022a
                                    // An empty result, or one shorter than 15 characters, is
                                    // replaced by the plain quote-doubled value. Only a result of
                                    // 15 characters or more is stored.
                                    if (strEncryptPwd != string.Empty)
                                    {
                                        if (strEncryptPwd.Length < 15) //WFLOW023
                                            strEncryptPwd = insertPass;//WFLOW023a
                                    }
                                    else strEncryptPwd = insertPass;
                                    // The chosen text is appended as one more literal. ex_str
                                    // already lists E_PASS at this position, so the
                                    // column-to-value pairing holds.
                                    val_str = val_str + "'" + strEncryptPwd + "'^";
                                }

                                // For EMPLOYEE, these flags record which column groups are present
                                // so that only the matching follow-up updates run after an update.
                                // Each flag is set at most once, and once set its test is skipped.
                                if (tablename.Trim().ToUpper() == "EMPLOYEE") //WFLOW024Get Employee Record
                                {
                                    if (!isAddrCountry)
                                    {
                                        // A true result from IsImportLevBefScheme sets
                                        // isAddrCountry, which later triggers
                                        // UpdateLevBefSchemeFromEmployee for the row.
                                        if (IsImportLevBefScheme(dt.Columns[i].ColumnName))
                                            isAddrCountry = true;
                                    }

                                    if (!isAddrContact)
                                    {
                                        // A true result from IsImportEmployeeAddress sets
                                        // isAddrContact, which later triggers
                                        // UpdateAddressFromEmployee with the captured country
                                        // values.
                                        if (IsImportEmployeeAddress(dt.Columns[i].ColumnName))
                                            isAddrContact = true;
                                    }

                                    if (!isEmpAddr)
                                    {
                                        // A filled EMP_NATIVE_NAME sets isEmpAddr, which later
                                        // triggers UpdateEmployeeChineseName unless
                                        // disabled_name_zh is "1".
                                        if (dt.Columns[i].ColumnName.Trim().ToUpper() == "EMP_NATIVE_NAME")
                                            isEmpAddr = true;
                                    }

                                    if (!isEmpAddr6)
                                    {
                                        // isEmpAddr6 is not acted on in this method; it is passed
                                        // on to UpdateAddressFromEmployee.
                                        if (IsImportEmployeeAddress6(dt.Columns[i].ColumnName))
                                            isEmpAddr6 = true;
                                    }

                                    // isBank depends on the table having all three bank columns,
                                    // not on their values. It stays false on this EMPLOYEE path
                                    // for the interface value tested here.
                                    if (!isBank && pheader.InterfaceCompanies != "Oracle")
                                    {
                                        if (dt.Columns.Contains("BANK_AC_NO") && dt.Columns.Contains("BANK_ID") && dt.Columns.Contains("BANK_BRANCH_CODE"))
                                            isBank = true;
                                    }

                                    // The trimmed bank values are kept for the cheque, cash and
                                    // bank-info decisions made after an employee update.
                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == "BANK_AC_NO")
                                    {
                                        BankAcNo = dr[i].ToString().Trim();
                                    }
                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == "BANK_BRANCH_CODE")
                                    {
                                        BankBranch = dr[i].ToString().Trim();
                                    }
                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == "BANK_ID")
                                    {
                                        BankID = dr[i].ToString().Trim();
                                    }
                                }

                                // For EMP_BNK under the two interface values tested here, fixed
                                // key slots are filled: 0 employee, 1 branch, 2 bank id, 3 account
                                // number. The existence check after the loop reads these slots
                                // back by the same positions, so the numbering must stay as it is.
                                if (tablename.Trim().ToUpper() == "EMP_BNK" && (pheader.InterfaceCompanies == "Oracle" || pheader.InterfaceCompanies == "darwinbox")) //WFLOW025
                                {
                                    if (!isBank)
                                    {
                                        if (dt.Columns.Contains("BANK_AC_NO") && dt.Columns.Contains("BANK_ID") && dt.Columns.Contains("BANK_BRANCH"))
                                            isBank = true;
                                    }

                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == "EMP_NO") //WFLOW025a
                                    {
                                        s_EmpNo = dr[i].ToString().Trim(); //WFLOW026
                                        Key_Columns[0] = "EMP_NO"; //WFLOW026a
                                        Key_Values[0] = s_EmpNo;
                                    }
                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == "BANK_BRANCH") //WFLOW025c
                                    {
                                        BankBranch = dr[i].ToString().Trim();
                                        Key_Columns[1] = "BANK_BRANCH"; //WFLOW026c
                                        Key_Values[1] = BankBranch;
                                    }
                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == "BANK_ID") //WFLOW025d
                                    {
                                        BankID = dr[i].ToString().Trim();
                                        Key_Columns[2] = "BANK_ID"; //WFLOW026d
                                        Key_Values[2] = BankID;
                                    }
                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == "BANK_AC_NO") //WFLOW025c
                                    {
                                        BankAcNo = dr[i].ToString().Trim();
                                        Key_Columns[3] = "BANK_AC_NO"; //WFLOW026b
                                        Key_Values[3] = BankAcNo;
                                    }
                                }
                                else if (tablename.Trim().ToUpper() == "EMP_BNK")
                                {
                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == empnofieldname) objBankKey.Employee.No = dr[i].ToString();
                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == "BANK_ID") objBankKey.Bank_ID = dr[i].ToString();
                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == "BANK_BRANCH") objBankKey.Bank_Branch = dr[i].ToString();
                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == "IS_DEFAULT") objBankKey.Is_Default = dr[i].ToString();
                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == "BANK_AC_NO") objBankKey.Bank_Ac_No = dr[i].ToString();

                                }

                                // Decides which salary field the career progression import should
                                // treat as updated.
                                if (tablename.Trim().ToUpper() == "EMP_PROS") //WFLOW027
                                {
                                    // For the customize-company value tested here, only a filled
                                    // FTE_NEW_SAL marks a salary update.
                                    if (CustomizeCompany == "ZENNETOR")//WFLOW028
                                    {
                                        if (dt.Columns[i].ColumnName == "FTE_NEW_SAL")//WFLOW029
                                        {
                                            isSalaryUpdate = true; //WFLOW030
                                            salaryfieldUpdate = "FTE_NEW_SAL";
                                        }
                                    }
                                    else
                                    {
                                        // Otherwise, the first filled column that
                                        // IsSalaryFieldContain accepts wins, because
                                        // isSalaryUpdate then blocks later columns. Its name is
                                        // recorded when it is OLD_SALARY, NEW_SALARY or
                                        // INCREMENT_AMT. For example, a filled OLD_SALARY placed
                                        // before NEW_SALARY gives OLD_SALARY.
                                        if (IsSalaryFieldContain(dt.Columns[i].ColumnName)) //WFLOW029
                                        {
                                            if (salaryfieldUpdate != "INCREMENT_AMT" && !isSalaryUpdate)//WFLOW030
                                            {
                                                isSalaryUpdate = true;
                                                if (dt.Columns[i].ColumnName == "OLD_SALARY") salaryfieldUpdate = "OLD_SALARY";//WFLOW031
                                                if (dt.Columns[i].ColumnName == "NEW_SALARY") salaryfieldUpdate = "NEW_SALARY";//WFLOW032
                                                if (dt.Columns[i].ColumnName == "INCREMENT_AMT") salaryfieldUpdate = "INCREMENT_AMT"; //WFLOW033
                                            }
                                        }
                                    }
                                }

                                if (tablename.Trim().ToUpper() == "EMP_CLD") //WFLOW034
                                {
                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == "EMP_NO") //WFLOW034a
                                    { objCalendarKey.EMP_NO = dr[i].ToString(); } //WFLOW018a
                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == "DATE") //WFLOW015d
                                    {
                                        if (dr[i].ToString().Trim() != string.Empty)
                                            objCalendarKey.DATE = Convert.ToDateTime(dr[i].ToString()); //WFLOW018a
                                        else objCalendarKey.DATE = new DateTime();
                                    }
                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == "WORKCODE") //WFLOW034aa
                                    { objCalendarKey.WORKCODE = dr[i].ToString(); } //WFLOW018a
                                }

                                // COSTCTR keeps only EMPCODE as its key. No existence check is
                                // made for this table, so its rows reach the insert branch, where
                                // the percentages are read again from the row.
                                if (tablename.Trim().ToUpper() == "COSTCTR") //WFLOW034b
                                {
                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == "EMPCODE") //WFLOW034c
                                    { objCostCenterKey.EmpCode = dr[i].ToString(); } //WFLOW018b
                                }

                                // ADDRESSES keys on the employee column chosen in empnofieldname
                                // and a one-character ADDRESSTYPE.
                                if (tablename.Trim().ToUpper() == "ADDRESSES") //WFLOW034d
                                {
                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == empnofieldname) objAddress.Emp_no = dr[i].ToString();
                                    // Convert.ToChar needs exactly one character, so a type value
                                    // of any other length fails the row.
                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == "ADDRESSTYPE") objAddress.Type = Convert.ToChar(dr[i].ToString());
                                }

                                // The reimbursement tables each key on a single id column, and its
                                // existence is checked after the loop.
                                if (tablename.Trim().ToUpper() == "REIMBURSEMENTLIST") //WFLOW034e
                                {
                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == "APPLIEDEXPENSEID") AppliedExpId = dr[i].ToString();
                                }
                                if (tablename.Trim().ToUpper() == "REIMBURSEMENTLIST_ITEM") //WFLOW034f
                                {
                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == "EXPENSEITEMID") ExpItemId = dr[i].ToString().Trim();
                                }
                                // TABLE_REF_API fills key slots 0 to 3 with EMP_NO, FIELD, Period
                                // and Cycle. The slot column names keep the mixed case that the
                                // lookup after the loop uses again.
                                if (tablename.Trim().ToUpper() == "TABLE_REF_API") //WFLOW034g
                                {
                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == "EMP_NO") //WFLOW034g1
                                    {
                                        tref_emp_no = dr[i].ToString().Trim(); //WFLOW034h
                                        Key_Columns[0] = "EMP_NO"; //WFLOW034i
                                        Key_Values[0] = tref_emp_no;
                                    }
                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == "FIELD") //WFLOW034j
                                    {
                                        tref_field = dr[i].ToString().Trim();
                                        Key_Columns[1] = "FIELD"; //WFLOW034k
                                        Key_Values[1] = tref_field;
                                    }
                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == "PERIOD") //WFLOW034l
                                    {
                                        tref_period = dr[i].ToString().Trim();
                                        Key_Columns[2] = "Period"; //WFLOW034m
                                        Key_Values[2] = tref_period;
                                    }
                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == "CYCLE") //WFLOW034n
                                    {
                                        tref_cycle = dr[i].ToString().Trim();
                                        Key_Columns[3] = "Cycle"; //WFLOW034o
                                        Key_Values[3] = tref_cycle;
                                    }
                                }
                            }
                            else
                            {
                                // Blank cells: the two status columns are skipped. For the
                                // interface value tested below, blank cells are left out
                                // completely, because ex_str is built from the filled cells for
                                // that interface.
                                if (dt.Columns[i].ColumnName == "IMPORT_STATUS" || dt.Columns[i].ColumnName == "IMPORT_MESSAGE") //WFLOW035 - Column Check - Skip
                                {//as the imported excel create 2 new columns, just skip
                                    continue;
                                }

                                if (pheader.InterfaceCompanies == "Oracle")
                                    continue;

                                if (tablename.Trim().ToUpper() == "EMPLOYEE") //WFLOW036 - Column Check - EMPLOYEE
                                {
                                    // A blank TERMINATION_DATE in an EMPLOYEE row sets
                                    // isEmpTerminationDateEmpty. After an update, this may remove
                                    // the employee's termination record, depending on
                                    // remove_termination_emp_api.
                                    if (dt.Columns[i].ColumnName.Trim().ToUpper() == "TERMINATION_DATE") //WFLOW037
                                    {
                                        isEmpTerminationDateEmpty = true;
                                    }
                                }
                                // A blank ADDRESSES COUNTRY is written as an empty string, and
                                // every other blank cell becomes SQL null.
                                if (tablename.Trim().ToUpper() == "ADDRESSES" && dt.Columns[i].ColumnName.ToUpper() == "COUNTRY") //WFLOW036a
                                { val_str = val_str + "''" + "^"; }
                                else
                                { val_str = val_str + "null" + "^"; }
                            }
                        }

                        //***********************START OF EMP_PROS CODING UPDATES  20/11/2013******************************//

                        if (pheader.InterfaceCompanies == "Oracle")
                            ex_str = ex_str.Substring(0, ex_str.Length - 1);

                        // EMP_PROS key: EMP_NO, CODE, PROGRESSION_DATE and, except for the
                        // customize-company value tested here, PAY_EFFECTIVE_DATE. Dates are given
                        // as yyyy-MM-dd.
                        if (tablename.Trim().ToUpper() == "EMP_PROS")
                        {
                            Key_Columns[0] = "EMP_NO";
                            Key_Columns[1] = "CODE";
                            Key_Columns[2] = "PROGRESSION_DATE";
                            if (pheader.CUSTOMIZE_COMPANY != "APBS")
                            {
                                Key_Columns[3] = "PAY_EFFECTIVE_DATE";
                            }
                            Key_Values[0] = EmpProsKey.EMP_NO;
                            // For the interface value tested here, slot 1 holds the quoted literal
                            // '1' as its column and 1 as its value, in place of CODE.
                            if (pheader.InterfaceCompanies == "Oracle")
                            {
                                Key_Columns[1] = "'1'";
                                Key_Values[1] = "1";
                            }
                            else
                                Key_Values[1] = EmpProsKey.CODE;
                            Key_Values[2] = EmpProsKey.PROGRESSION_DATE.ToString("yyyy-MM-dd");

                            if (pheader.CUSTOMIZE_COMPANY != "APBS")
                            {
                                Key_Values[3] = EmpProsKey.PAY_EFFECTIVE_DATE.ToString("yyyy-MM-dd");
                            }
                            // Loads the employee's existing career rows and then narrows them in
                            // memory with DataTable.Select on the two dates and, where it applies,
                            // CODE. Both dates are turned into filter text with
                            // DateTime.ToString().
                            DataTable dtnew = importDAL.LOAD_ALL_EMP_PROS_BY_EMPNO(EmpProsKey, db, CustomizeCompany);

                            DataTable dtnew1 = new DataTable();
                            // When the employee has no career rows at all, this block is skipped
                            // and isEmpNoExist stays as the column loop left it.
                            if (dtnew != null && dtnew.Rows.Count > 0)
                            {
                                DataRow[] drs = null;
                                // Filter choice: PAY_EFFECTIVE_DATE is left out for the
                                // customize-company value tested here, and CODE is left out for
                                // the interface value tested inside.
                                if (pheader.CUSTOMIZE_COMPANY != "APBS")
                                {
                                    if (pheader.InterfaceCompanies == "Oracle")
                                    {
                                        drs = dtnew.Select("PAY_EFFECTIVE_DATE = '" + EmpProsKey.PAY_EFFECTIVE_DATE.ToString() + "'" + "AND PROGRESSION_DATE = '" + EmpProsKey.PROGRESSION_DATE.ToString() + "'");
                                    }
                                    else
                                        drs = dtnew.Select("PAY_EFFECTIVE_DATE = '" + EmpProsKey.PAY_EFFECTIVE_DATE.ToString() + "'" + "AND PROGRESSION_DATE = '" + EmpProsKey.PROGRESSION_DATE.ToString() + "'" + "AND CODE = '" + EmpProsKey.CODE + "'");
                                }
                                else { drs = dtnew.Select("PROGRESSION_DATE = '" + EmpProsKey.PROGRESSION_DATE.ToString() + "'" + "AND CODE = '" + EmpProsKey.CODE + "'"); }

                                // For the customize-company value tested here, an FSTART code that
                                // already matches a record is renamed UPDATE in the key, the
                                // filter and val_str, and the filter is run again. The Replace on
                                // val_str changes every occurrence of FSTART in the row's values.
                                if (CustomizeCompany.ToLower().Trim() == "ultipro")
                                {
                                    if (drs != null && drs.Length > 0)
                                    {
                                        if (EmpProsKey.CODE.Trim().ToUpper() == "FSTART")
                                        {
                                            EmpProsKey.CODE = "UPDATE";
                                            Key_Values[1] = EmpProsKey.CODE;
                                            drs = dtnew.Select("PAY_EFFECTIVE_DATE = '" + EmpProsKey.PAY_EFFECTIVE_DATE.ToString() + "'" + "AND PROGRESSION_DATE = '" + EmpProsKey.PROGRESSION_DATE.ToString() + "'" + "AND CODE = '" + EmpProsKey.CODE + "'");
                                            val_str = val_str.Replace("FSTART", "UPDATE");
                                        }
                                    }
                                }

                                // The matched rows are copied into dtnew1, a clone with the same
                                // schema, which is also passed to AuditImportEmpros.
                                dtnew1 = dtnew.Clone();
                                foreach (DataRow curRow in drs)
                                {
                                    dtnew1.ImportRow(curRow);
                                }

                                // A matching record supplies emppros_key from its CAREERID, which
                                // UpdateSubCodeByCareer uses later.
                                if (dtnew1 != null && dtnew1.Rows.Count > 0)
                                {
                                    isEmpNoExist = true;
                                    emppros_key = Convert.ToInt32(dtnew1.Rows[0]["CAREERID"]);
                                }
                                else
                                {
                                    // When career rows exist but none match, the row is still sent
                                    // to update. InsertEmpProsLastRecord receives the first loaded
                                    // career row as a template and sets emppros_key through ref.
                                    // For the interface value tested here, the code is forced to
                                    // INCR first.
                                    isEmpNoExist = true;
                                    DataRow dr_temp = dtnew.Rows[0];
                                    if (pheader.InterfaceCompanies == "Oracle")
                                        EmpProsKey.CODE = "INCR";
                                    InsertEmpProsLastRecord(EmpProsKey, dr_temp, pheader, importDAL, ref emppros_key);
                                }

                                //to track ANY changes in imported Employee Data
                                AuditImportEmpros(dt, dtnew1, tablename, importUser, pheader.PERIOD, pheader.CYCLE, db);
                            }
                        }


                        //***********************END OF EMP_PROS CODING UPDATES  20/11/2013******************************//

                        if (tablename.Trim().ToUpper() == "EMP_ALW") //WFLOW038
                        {
                            // EMP_ALW key: EMP_NO, ALLOW_CODE and EFFDATE in slots 0 to 2. Every
                            // other customize company also keys on STARTDATE in slot 3 and uses
                            // the four-part lookup.
                            DataTable dtnew = new DataTable();
                            Key_Columns[0] = "EMP_NO";
                            Key_Values[0] = obj_AlwKey.EMP_NO;
                            Key_Columns[1] = "ALLOW_CODE";
                            Key_Values[1] = obj_AlwKey.ALLOW_CODE;
                            Key_Columns[2] = "EFFDATE";
                            Key_Values[2] = obj_AlwKey.EFFDATE.ToString("yyyy-MM-dd");

                            if (pheader.CUSTOMIZE_COMPANY == "APBS")
                            {
                                dtnew = importDAL.LOAD_EMP_ALW_BY_KEY3(obj_AlwKey, db);
                            }
                            else
                            {
                                Key_Columns[3] = "STARTDATE";
                                Key_Values[3] = obj_AlwKey.STARTDATE.ToString("yyyy-MM-dd");
                                dtnew = importDAL.LOAD_EMP_ALW_BY_KEY(obj_AlwKey, db);
                            }

                            // Whether a matching allowance exists decides between insert and
                            // update; the same-start rule below may change this.
                            if (dtnew != null && dtnew.Rows.Count > 0)
                            {
                                isEmpNoExist = true;

                            }
                            else
                            {
                                isEmpNoExist = false;
                            }

                            // For the customize-company value tested here, the allowance rows
                            // loaded by LOAD_EMP_ALW_BY_KEY2 are end-dated around the incoming
                            // row. Blank dates and the sentinel text are read as
                            // DateTime.MinValue, which the tests below treat as "no end date".
                            if (pheader.CUSTOMIZE_COMPANY == "APBS")
                            {
                                dtnew = importDAL.LOAD_EMP_ALW_BY_KEY2(obj_AlwKey, db);
                                if (dtnew != null && dtnew.Rows.Count > 0)
                                {
                                    for (int j = 0; j < dtnew.Rows.Count; j++)
                                    {
                                        DateTime lastdate = String.IsNullOrEmpty(dtnew.Rows[j]["ENDDATE"].ToString().Trim()) || dtnew.Rows[j]["ENDDATE"].ToString() == "01/01/1900" ? DateTime.MinValue : Convert.ToDateTime(dtnew.Rows[j]["ENDDATE"]);
                                        DateTime oldeffdate = String.IsNullOrEmpty(dtnew.Rows[j]["EFFDATE"].ToString().Trim()) || dtnew.Rows[j]["EFFDATE"].ToString() == "01/01/1900" ? DateTime.MinValue : Convert.ToDateTime(dtnew.Rows[j]["EFFDATE"]);
                                        DateTime oldstartdate = String.IsNullOrEmpty(dtnew.Rows[j]["STARTDATE"].ToString().Trim()) || dtnew.Rows[j]["STARTDATE"].ToString() == "01/01/1900" ? DateTime.MinValue : Convert.ToDateTime(dtnew.Rows[j]["STARTDATE"]);

                                        //new effdate is same with new enddate
                                        if (obj_AlwKey.EFFDATE == obj_AlwKey.ENDDATE)
                                        {
                                            //existing record starts on the new end date and has no end date: remove it
                                            if (oldeffdate == obj_AlwKey.ENDDATE && lastdate == DateTime.MinValue)
                                            {
                                                // A row whose EFFDATE equals its ENDDATE acts as a
                                                // closing record: an existing open row that starts
                                                // on that day is deleted by its ALLOWANCEID.
                                                EMP_ALW_OBJECT consolidate = new EMP_ALW_OBJECT();
                                                consolidate.ID = Convert.ToInt32(dtnew.Rows[j]["ALLOWANCEID"]);
                                                importDAL.DELETE_EMPALW2(consolidate, db);
                                            }
                                            else
                                            {
                                                EMP_ALW_OBJECT consolidate = new EMP_ALW_OBJECT();
                                                // Otherwise, any existing row with a different start
                                                // is given an end date one day before the new
                                                // EFFDATE; a new EFFDATE of day D gives an end of D
                                                // minus one. The round trip through yyyy-MM-dd text
                                                // drops the time of day.
                                                if (obj_AlwKey.EFFDATE != oldeffdate)
                                                {
                                                    consolidate.ENDDATE = Convert.ToDateTime(obj_AlwKey.EFFDATE.AddDays(-1).ToString("yyyy-MM-dd"));
                                                    consolidate.ID = Convert.ToInt32(dtnew.Rows[j]["ALLOWANCEID"]);
                                                    importDAL.UPDATE_EMPALW2(consolidate, db);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            //existing record has the same effdate and no end date: nothing to update
                                            if (obj_AlwKey.EFFDATE == oldeffdate && lastdate == DateTime.MinValue)
                                            {
                                                // This marks the row as existing, so it goes to the
                                                // generic update instead of being inserted.
                                                isEmpNoExist = true;
                                            }
                                            else if (obj_AlwKey.EFFDATE != DateTime.MinValue)
                                            {
                                                //an open-ended old row ends the day before the new effdate
                                                EMP_ALW_OBJECT consolidate = new EMP_ALW_OBJECT();
                                                // Only open rows are closed, and rows that already
                                                // have an end date keep it. Example: with a new
                                                // EFFDATE of D, an open row that started earlier now
                                                // ends on D minus one.
                                                if (lastdate == DateTime.MinValue)
                                                {
                                                    consolidate.ENDDATE = Convert.ToDateTime(obj_AlwKey.EFFDATE.AddDays(-1).ToString("yyyy-MM-dd"));
                                                    consolidate.ID = Convert.ToInt32(dtnew.Rows[j]["ALLOWANCEID"]);
                                                    importDAL.UPDATE_EMPALW2(consolidate, db);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        if (tablename.Trim().ToUpper() == "EMPMISC") //WFLOW039
                        {
                            Key_Columns[0] = "EMP_NO";
                            Key_Values[0] = obj_MiscKey.EMP_NO;

                            isEmpNoExist = true;
                        }

                        // For CODE, the code and category fill key slots 0 and 1 and are looked
                        // up.
                        if (tablename.Trim().ToUpper() == "CODE") //WFLOW040
                        {
                            CodeDAL objCodeDAL = new CodeDAL();

                            Key_Columns[0] = "CODE";
                            Key_Values[0] = objCodeKey.CODE;
                            Key_Columns[1] = "CATEGORY";
                            Key_Values[1] = objCodeKey.CATEGORY;

                            Code objCode = new Code();
                            objCode.CODE = objCodeKey.CODE;
                            objCode.Category.Code = objCodeKey.CATEGORY;
                            // A result above zero from LoadByCodeAndCategory means the code exists
                            // and the row is updated; any other result inserts it.
                            if (objCodeDAL.LoadByCodeAndCategory(objCode, db) > 0)   //WFLOW041
                            {
                                isEmpNoExist = true;   //WFLOW042
                            }
                            else
                            {
                                isEmpNoExist = false;   //WFLOW043
                            }
                        }

                        // For ALLOWNCE, the allowance code and year fill key slots 0 and 1.
                        if (tablename.Trim().ToUpper() == "ALLOWNCE") //WFLOW040
                        {
                            AllowanceDAL dalAllowance = new AllowanceDAL();

                            Allowance objAllowance = new Allowance();

                            DataTable dtAllowance = new DataTable();

                            Key_Columns[0] = "ALLOW_CODE";
                            Key_Values[0] = allowCode;
                            Key_Columns[1] = "YEAR";
                            Key_Values[1] = s_Year;

                            objAllowance.Code = allowCode;
                            objAllowance.Period.Year = s_Year;
                            // A row count above zero means the allowance master exists and the row
                            // is updated.
                            if (dalAllowance.GetRowCountByCodeAndYear(objAllowance, db) > 0)   //WFLOW041
                            {
                                isEmpNoExist = true;   //WFLOW042
                            }
                            else
                            {
                                isEmpNoExist = false;   //WFLOW043
                            }
                        }

                        DataTable dtInfoAfterImport = new DataTable();
                        // validemployment keeps the lookup's result. A value above zero means the
                        // employment record exists, and on update the same value is compared with
                        // the ID of the latest employment record.
                        int validemployment = 0;
                        if (tablename.Trim().ToUpper() == "EMPLOYMT") //WFLOW040
                        {
                            Key_Columns[0] = "EMP_NO";
                            Key_Values[0] = objEmpmtKey.EMP_NO;
                            Key_Columns[1] = "EMPLOYMENT_STATUS";
                            Key_Values[1] = objEmpmtKey.EMPLOYMENT_STATUS;

                            // For the interface value tested here, a blank status defaults to AC
                            // in both the search object and key slot 1, and the effective date is
                            // not part of the key. Other interfaces also key on EFFECTIVE_DATE in
                            // slot 2.
                            if (pheader.InterfaceCompanies == "Oracle")
                            {
                                if (objEmpmtKey.EMPLOYMENT_STATUS == string.Empty)
                                {
                                    objEmpmtKey.EMPLOYMENT_STATUS = "AC";
                                    Key_Values[1] = "AC";
                                }
                                validemployment = importDAL.LoadIDEmploymentByEmpNoStatus(objEmpmtKey, db);
                            }
                            else
                            {
                                Key_Columns[2] = "EFFECTIVE_DATE";
                                Key_Values[2] = objEmpmtKey.EFFECTIVE_DATE.ToString("yyyy-MM-dd");
                                validemployment = importDAL.LoadIDEmploymentByEmpNoStatusAndDate(objEmpmtKey, db);
                            }

                            if (validemployment > 0)   //WFLOW041
                            {
                                isEmpNoExist = true;   //WFLOW042
                            }
                            else
                            {
                                isEmpNoExist = false;   //WFLOW043
                            }
                        }

                        DataTable dteffrec = new DataTable();
                        if (tablename.Trim().ToUpper() == "LEV_BEF_SCHEME") //WFLOW044
                        {
                            objLevBefKey.TYPE = globalType;

                            Key_Columns[0] = "EMP_NO";
                            Key_Values[0] = objLevBefKey.Employee.No;
                            if (globalType == "L")//WFLOW045
                            {
                                Key_Columns[1] = "LEAVE_SCHEME"; Key_Values[1] = objLevBefKey.LEAVE_SCHEME;
                                Key_Columns[2] = "LV_EFF_DATE"; Key_Values[2] = objLevBefKey.LV_EFF_DATE.ToString("yyyy-MM-dd");
                            }
                            if (globalType == "B")//WFLOW046
                            {
                                Key_Columns[1] = "BENEFIT_SCHEME"; Key_Values[1] = objLevBefKey.BENEFIT_SCHEME;
                                Key_Columns[2] = "BF_EFF_DATE"; Key_Values[2] = objLevBefKey.BF_EFF_DATE.ToString("yyyy-MM-dd");
                                if (objLevBefKey.BF_EFF_DATE == new DateTime())
                                {
                                    Key_Values[2] = System.DBNull.Value.ToString();
                                }
                            }
                            Key_Columns[3] = "TYPE"; Key_Values[3] = globalType;
                            if (importDAL.LoadLeaveBenefit(objLevBefKey, db) > 0)//WFLOW047
                            {
                                if (globalAction == "N") //WFLOW048
                                {
                                    LeaveBenefitScheme objLvBumBf = new LeaveBenefitScheme();
                                    LeaveBenefitSchemeDAL objLvBfDAL = new LeaveBenefitSchemeDAL();
                                    LeavePromoteDAL objLvBuDAL = new LeavePromoteDAL();

                                    objLvBumBf.Employee.No = s_EmpNo;

                                    objLvBfDAL.DeleteByEmpNo(objLvBumBf, db);

                                    objLvBuDAL.Delete(objLvBumBf, db);

                                    isEmpNoExist = false;
                                }
                                else
                                {
                                    isEmpNoExist = true;   //WFLOW049
                                }
                            }
                            else
                            {
                                isEmpNoExist = false;   //WFLOW050
                            }
                        }

                        // For EMP_BNK under the two interface values tested here, slots 0 to 3
                        // filled in the column loop are read back as employee, branch, bank id and
                        // account number to look up the bank record.
                        if (tablename == "EMP_BNK" && (pheader.InterfaceCompanies == "Oracle" || pheader.InterfaceCompanies == "darwinbox"))
                        {
                            BANK_OBJ objBnk = new BANK_OBJ();
                            objBnk.EMP_NO = Key_Values[0];
                            objBnk.BANK_BRANCH = Key_Values[1];
                            objBnk.BANK_ID = Key_Values[2];
                            objBnk.BANK_AC_NO = Key_Values[3];
                            DataTable dtBnk = importDAL.LoadEmployeeBank(objBnk, db);
                            if (dtBnk != null && dtBnk.Rows.Count > 0)
                            {
                                isEmpNoExist = true;
                            }
                            else
                            {
                                isEmpNoExist = false;
                            }
                        }

                        // ADDRESSES exists when HasRecordDetails finds a record for the employee
                        // number and address type. The same two values fill key slots 0 and 1 for
                        // the update.
                        if (tablename == "ADDRESSES")
                        {
                            lSearch = new List<Search>();
                            objSearch = new Search();
                            Key_Columns[0] = empnofieldname;
                            Key_Values[0] = objAddress.Emp_no;
                            Key_Columns[1] = "ADDRESSTYPE";
                            Key_Values[1] = objAddress.Type.ToString();
                            objSearch.SearchParam = objAddress.Emp_no;
                            objSearch.SearchType = empnofieldname;
                            lSearch.Add(objSearch);
                            lSearch.Add(new Search { SearchParam = objAddress.Type.ToString(), SearchType = "ADDRESSTYPE" });
                            objSearch = new Search();

                            dtresult = objDAL.HasRecordDetails(db, lSearch, "ADDRESSES");
                            if (dtresult != null && dtresult.Rows.Count > 0)
                            {
                                isEmpNoExist = true;
                            }
                            else
                                isEmpNoExist = false;

                            lSearch = new List<Search>();
                            objSearch = new Search();
                        }

                        if (tablename == "EMP_BNK" && (pheader.InterfaceCompanies == "Oracle" || pheader.InterfaceCompanies == "darwinbox")) //WFLOW031
                        {
                            lSearch = new List<Search>();
                            objSearch = new Search();
                            Key_Columns[0] = empnofieldname;
                            Key_Values[0] = objBankKey.Employee.No;
                            Key_Columns[1] = "BANK_ID";
                            Key_Values[1] = objBankKey.Bank_ID;
                            Key_Columns[2] = "BANK_BRANCH";
                            Key_Values[2] = objBankKey.Bank_Branch;
                            objSearch.SearchParam = objBankKey.Employee.No;
                            objSearch.SearchType = empnofieldname;
                            lSearch.Add(objSearch);
                            objSearch = new Search();
                            objSearch.SearchParam = objBankKey.Bank_ID;
                            objSearch.SearchType = "BANK_ID";
                            lSearch.Add(objSearch);
                            objSearch = new Search();
                            objSearch.SearchParam = objBankKey.Bank_Branch;
                            objSearch.SearchType = "BANK_BRANCH";
                            lSearch.Add(objSearch);
                            objSearch = new Search();
                            //to ignore bank account no when making payment via CHEQUE
                            if (objBankKey.Bank_ID.ToLower().Trim() != "cheq" && objBankKey.Bank_ID.ToLower() != "cash")
                            {
                                objSearch.SearchParam = objBankKey.Bank_Ac_No;
                                objSearch.SearchType = "BANK_AC_NO";
                                lSearch.Add(objSearch);
                                objSearch = new Search();
                            }
                            dtresult = objDAL.HasRecordDetails(db, lSearch, "EMP_BNK");
                            if (dtresult != null && dtresult.Rows.Count > 0)
                            {
                                isEmpNoExist = true;
                            }
                            else
                                isEmpNoExist = false;
                            lSearch = new List<Search>();
                            objSearch = new Search();
                        }

                        // A reimbursement list row exists when its AppliedExpenseId is found, and
                        // that id is the only key slot.
                        if (tablename.Trim().ToUpper() == "REIMBURSEMENTLIST")
                        {
                            lSearch = new List<Search>();
                            objSearch = new Search();
                            Key_Columns[0] = "AppliedExpenseId"; Key_Values[0] = AppliedExpId;
                            objSearch.SearchParam = AppliedExpId;
                            objSearch.SearchType = "AppliedExpenseId";
                            lSearch.Add(objSearch);
                            objSearch = new Search();
                            dtresult = objDAL.HasRecordDetails(db, lSearch, "REIMBURSEMENTLIST");
                            if (dtresult != null && dtresult.Rows.Count > 0)
                            {
                                isEmpNoExist = true;
                            }
                            else
                                isEmpNoExist = false;
                        }
                        // A reimbursement item exists when its ExpenseItemId is found, and that id
                        // is the only key slot.
                        if (tablename.Trim().ToUpper() == "REIMBURSEMENTLIST_ITEM")
                        {
                            lSearch = new List<Search>();
                            objSearch = new Search();
                            Key_Columns[0] = "ExpenseItemId"; Key_Values[0] = ExpItemId;
                            objSearch.SearchParam = ExpItemId;
                            objSearch.SearchType = "ExpenseItemId";
                            lSearch.Add(objSearch);
                            objSearch = new Search();
                            dtresult = objDAL.HasRecordDetails(db, lSearch, "REIMBURSEMENTLIST_ITEM");
                            if (dtresult != null && dtresult.Rows.Count > 0)
                            {
                                isEmpNoExist = true;
                            }
                            else
                                isEmpNoExist = false;
                        }

                        // A table reference row exists only when all four values match: employee,
                        // field, period and cycle.
                        if (tablename.Trim().ToUpper() == "TABLE_REF_API")
                        {
                            lSearch = new List<Search>();
                            objSearch = new Search();
                            objSearch.SearchParam = tref_emp_no;
                            objSearch.SearchType = "EMP_NO";
                            lSearch.Add(objSearch);
                            objSearch = new Search();
                            objSearch.SearchParam = tref_field;
                            objSearch.SearchType = "FIELD";
                            lSearch.Add(objSearch);
                            objSearch = new Search();
                            objSearch.SearchParam = tref_period;
                            objSearch.SearchType = "Period";
                            lSearch.Add(objSearch);
                            objSearch = new Search();
                            objSearch.SearchParam = tref_cycle;
                            objSearch.SearchType = "Cycle";
                            lSearch.Add(objSearch);
                            objSearch = new Search();
                            dtresult = objDAL.HasRecordDetails(db, lSearch, "TABLE_REF_API");
                            if (dtresult != null && dtresult.Rows.Count > 0)
                            {
                                isEmpNoExist = true;
                            }
                            else
                                isEmpNoExist = false;
                        }

                        // The header PROJECT_START_YEAR is converted for every table before the
                        // write. A blank or non-numeric value throws here and marks the row Fail.
                        EmpProsKey.PROJECT_START_YEAR = Convert.ToInt32(pheader.PROJECT_START_YEAR);

                        // A CommandTimeout of 0 removes the time limit for the commands that
                        // follow.
                        db.MyCommand.CommandTimeout = 0;
                        // isEmpNoExist, as left by the column loop and the existence checks, picks
                        // the path: true gives 2 (update), false gives 1 (insert).
                        UpdateStatus = isEmpNoExist ? 2 : 1;

                        // for audit import employee
                        DataTable dt_AuditCheckingForResort = new DataTable();
                        // For the audit customize-company value tested here, a snapshot is taken
                        // before any write, and ProcessAuditForKnow receives it after the write.
                        if (CustomizeCompany == "RES")
                        {
                            dt_AuditCheckingForResort = empBAL.GetDataforAuditCheckingForKnow(objEmpmtKey.EMP_NO, tablename, db);
                        }

                        // Insert branch. It runs for new records. It also runs for EMPLOYEE rows
                        // whose termination date names an employee with no EMPLOYEE record, even
                        // though isEmpNoExist was forced true; for such rows, the update branch
                        // then skips its generic write.
                        if (UpdateStatus == 1 | isEmpnoExistTermTBL)
                        {
                            // FAMILY rows get a new GUID in REC_ID, which is added to both the
                            // column list and the values.
                            if (tablename.Trim().ToUpper() == "FAMILY")
                            {
                                ex_str += ",[REC_ID]";
                                val_str = val_str + "'" + System.Guid.NewGuid().ToString() + "'^";
                            }


                            //insert record
                            try
                            {
                                // Records where this row's text starts in insert_sql, so the
                                // FAMILY step below can take only the text returned for this
                                // insert.
                                int familyStatusStart = insert_sql.Length;
                                // For the customize-company value tested here, a new EMP_ALW row
                                // whose EFFDATE equals its ENDDATE is not inserted. Its only
                                // effect was the closing or deleting of older rows above.
                                if (pheader.CUSTOMIZE_COMPANY == "APBS" && !isEmpNoExist && tablename.Trim().ToUpper() == "EMP_ALW")
                                {
                                    if (obj_AlwKey.EFFDATE == obj_AlwKey.ENDDATE)
                                    {

                                    }
                                    else
                                    {
                                        if (!ePassOnly)
                                            insert_sql = insert_sql + sqlDAL.exporttotable(ex_str, val_str, tablename, db, ref emppros_key);
                                    }
                                }
                                else
                                {
                                    // For EMP_BNK under the two interface values tested here, with
                                    // all bank columns present, no generic insert runs. Only a log
                                    // line is stored, and UpdateBankInfo after the branches writes
                                    // the bank data.
                                    if (tablename == "EMP_BNK" && (pheader.InterfaceCompanies == "Oracle" || pheader.InterfaceCompanies == "darwinbox") && isBank)
                                        insert_sql = "Insert Employee Bank -Emp_no:" + s_EmpNo + " Bank ID:" + BankID + ", Bank Branch: " + BankBranch;
                                    else
                                    {
                                        // COSTCTR rows are not inserted generically; the
                                        // allocation is written per period by ImportCostCenter
                                        // further down. ePassOnly rows are never inserted.
                                        if (tablename.Trim().ToUpper() == "COSTCTR")
                                        { }
                                        else
                                        {
                                            if (!ePassOnly)
                                                insert_sql = insert_sql + sqlDAL.exporttotable(ex_str, val_str, tablename, db, ref emppros_key); //WFLOW055
                                        }
                                    }
                                }

                                //split the insertion because 1 is employee another 1 is manager
                                if (tablename.Trim().ToUpper() == "FAMILY")
                                {
                                    // The second FAMILY write goes to the table with the E_
                                    // prefix. Its M_REC_ID value is the text that exporttotable
                                    // returned for the first insert.
                                    ex_str += ",[M_REC_ID]";
                                    val_str += "'" + insert_sql.Substring(familyStatusStart) + "'^";

                                    insert_sql = insert_sql + sqlDAL.exporttotable(ex_str, val_str, "E_" + tablename, db, ref emppros_key);
                                }
                            }
                            catch (System.Exception ex)
                            {
                                throw ex;
                            }
                            // The caret separators in the collected text are turned into commas
                            // for the message returned in errMsg.
                            insert_sql = insert_sql.Replace('^', ',');
                            // For the interface value tested here, the collected text is cleared,
                            // so errMsg reports nothing for the insert.
                            if (pheader.InterfaceCompanies == "darwinbox")
                            {
                                insert_sql = "";
                            }

                            // A new employee (when not ePassOnly) goes through ImportEmployee. It
                            // receives the values the generic write left out: the country fields,
                            // personal email, shift worker and photo, plus the header's encryption
                            // settings.
                            if (tablename.Trim().ToUpper() == "EMPLOYEE" && !ePassOnly)
                            {
                                ImportModule ela_OBJ = new ImportModule();
                                ela_OBJ.EE_OBJ.EMP_NO = s_EmpNo;
                                // A blank PROJECT_START_YEAR becomes 2010; otherwise the header
                                // value is parsed as a 16-bit integer.
                                ela_OBJ.PERIOD.PROJECT_START_YEAR = pheader.PROJECT_START_YEAR.Trim() == string.Empty ? 2010 : Convert.ToInt16(pheader.PROJECT_START_YEAR); //WFLOW056
                                ela_OBJ.PERIOD.Value = pheader.PERIOD;
                                ela_OBJ.COUNTRY_NAME = pheader.COUNTRY; //WFLOW057

                                ela_OBJ.EE_OBJ.ADDR_COUNTRY = empCountry;
                                ela_OBJ.EE_OBJ.PERSONAL_EMAIL = empPersonalEmail;
                                ela_OBJ.EE_OBJ.EMG_COUNTRY = empEmgCountry;
                                ela_OBJ.EE_OBJ.SPOUSE_COUNTRY = empSpouseCountry;
                                ela_OBJ.EE_OBJ.OVERSEA_COUNTRY = empOverseaCountry;
                                ela_OBJ.EE_OBJ.EMG_COUNTRY2 = empEmgCountry2;
                             
                                ela_OBJ.EE_OBJ.EncryptEpayslip = pheader.EncryptEPass;
                                ela_OBJ.EE_OBJ.PwdEncrypt = pheader.PwdEncrypt;

                                ela_OBJ.ET_OBJ.SHIFT_WORKER = IsShiftWorker;
                                ela_OBJ.EE_OBJ.PHOTOGRAPH = PhotoByte;
                                ela_OBJ.IsApiImport = true;
                                // The token's Customize_Company is filled from the header when it
                                // is blank. This happens before the token is converted for the
                                // audit and passed to ImportEmployee.
                                if (accesstoken.Customize_Company == string.Empty && pheader.CUSTOMIZE_COMPANY != string.Empty) accesstoken.Customize_Company = pheader.CUSTOMIZE_COMPANY;
                                // The personal-email marker is sent in extraParams as
                                // isPersonalEmailContain=T, and only when the column was present.
                                if (IsPersonalEmailContain)
                                {
                                    ela_OBJ.extraParams = new Dictionary<string, string>();
                                    ela_OBJ.extraParams.Add("isPersonalEmailContain", "T");
                                }

                                Employee auditEmp;
                                auditEmp = new Employee();
                                auditEmp.No = s_EmpNo;
                                
                                AccessToken AuditAccesstoken = AccessTokenConvert(accesstoken);

                                // The audit insert runs before ImportEmployee and uses the
                                // employee number alone.
                                empBAL.InsertAuditEmployee(auditEmp, AuditAccesstoken, token);

                                ImportEmployee(ela_OBJ, accesstoken, db, pheader.InterfaceCompanies);

                                // For the audit customize-company value, the new employee is also
                                // recorded with InsertAuidtForKnow after the import.
                                if (accesstoken.Customize_Company == "RES")
                                {
                                    empBAL.InsertAuidtForKnow(s_EmpNo, accesstoken.User, "EMPLOYEE", db);
                                }
                            }

                            // New career progression: the header CustomDate replaces the pay
                            // effective date taken from the row. pheader.IsGenerateChildTable is
                            // set to T for this row and every later row in this method, and the
                            // column list is passed as EXCLUDE_COL.
                            if (tablename.Trim().ToUpper() == "EMP_PROS") //WFLOW058
                            {
                                EMPPROS_OBJ objemppros = new EMPPROS_OBJ();
                                objemppros.PERIOD = pheader.PERIOD;
                                objemppros.COUNTRY = pheader.COUNTRY;
                                EmpProsKey.PAY_EFFECTIVE_DATE = pheader.CustomDate;

                                objemppros.EMP_NO = s_EmpNo;
                                objemppros.IS_TORMENEX_APPLICATION = pheader.IS_TORMENEX_CUSTOMIZE == "1";  //WFLOW059
                                objemppros.EXCLUDE_COL = ex_str;

                                pheader.IsGenerateChildTable = "T";
                                ImportCareerProgression(objemppros, EmpProsKey, pheader.IsGenerateChildTable, isSalaryUpdate, salaryfieldUpdate, pheader.InterfaceCompanies, accesstoken, "");
                                // UpdateSubCodeByCareer runs only when both CODE and SUB_PRO_CODE
                                // were filled, using the career key found or set before the write.
                                if (isProCodeExist == 2)
                                {
                                    UpdateSubCodeByCareer(db, emppros_key);
                                }
                            }

                            // An EMP_PAYITEM_MY row with a filled EPF_ACC_NO passes that value to
                            // UpdateCpfReference in a one-entry dictionary.
                            if (tablename.Trim().ToUpper() == "EMP_PAYITEM_MY" && isAccNo)
                            {
                                Dictionary<string, object> obj_inputs3 = new Dictionary<string, object>();
                                obj_inputs3.Add("EPF_ACC_NO", AccountNo);

                                UpdateCpfReference(obj_inputs3);
                            }

                            if (tablename.Trim().ToUpper() == "IRDX8A") //WFLOW060
                            {//WFLOW061
                                IRDX8A_OBJ IR8AObj = new IRDX8A_OBJ();
                                IR8AObj.EMPCODE = objIR8AKey.EMPCODE;
                                IR8AObj.YEAR = objIR8AKey.YEAR;
                                IR8AObj.REC_ID = objIR8AKey.REC_ID;
                                IR8AObj.BATCH_IND = objIR8AKey.BATCH_IND;
                                IR8AObj.COMPANYCODE = objIR8AKey.COMPANYCODE;
                                ImportIRDX8A(IR8AObj);
                            }

                            if (tablename.Trim().ToUpper() == "APPD8B")
                            {
                                if (pheader.IsGenerateChildTable == "T")
                                {
                                    ShareOptions objAppd8B = new ShareOptions();
                                    objAppd8B.EMP_NO = objAppd8BKey.EMP_NO;
                                    objAppd8B.YEAR = objAppd8BKey.YEAR;
                                    objAppd8B.COMPANYCODE = objAppd8BKey.COMPANYCODE;
                                    ImportShareOption(objAppd8B, pheader.IsA8BNoPaging, db);
                                }
                            }

                            if (tablename.Trim().ToUpper() == "IR8A_ADJ") //WFLOW062
                            {//WFLOW063
                                ImportIR8AADJ(objIR8AADJKey);
                            }

                            // A new code record is passed to ImportCodeUpdate with false and then
                            // audited from a one-row copy of the current row, with no old data.
                            if (tablename.Trim().ToUpper() == "CODE") //WFLOW064
                            {
                                CODE_OBJ IR8ACODEObj = new CODE_OBJ();
                                IR8ACODEObj.CATEGORY = objCodeKey.CATEGORY;
                                IR8ACODEObj.CODE = objCodeKey.CODE;
                                ImportCodeUpdate(IR8ACODEObj, false);

                                DataTable dtinfo = new DataTable();
                                // Clone copies only the schema, and ImportRow then adds the
                                // current row, which gives a one-row table for the audit.
                                dtinfo = dr.Table.Clone();
                                dtinfo.ImportRow(dr);

                                AuditImportByTable(dtinfo, null, tablename, importUser, pheader.PERIOD, pheader.CYCLE, db, "Import CODE record.");

                            }

                            // The allowance master call receives the header PERIOD, which is
                            // assigned last and so replaces the year set just before it. The
                            // header customization flag and the multi-currency marker go with it.
                            if (tablename.Trim().ToUpper() == "ALLOWNCE")
                            {
                                Allowance objAllowance = new Allowance();
                                objAllowance.Code = allowCode;
                                objAllowance.Period.Value = s_Year;
                                objAllowance.Esetup0.PayrollCustomTORMENEX = pheader.IS_TORMENEX_CUSTOMIZE;
                                objAllowance.Esetup0.Multicurrency = pheader.IsMultiCurrency ? "MULTI" : "";
                                objAllowance.Period.Value = pheader.PERIOD;
                                objAllowance.CustomizeCompany = accesstoken.Customize_Company;
                                objAllowance.Country.Code = accesstoken.Country;
                                ImportAllowanceMaster(objAllowance);
                            }

                            // After a new employment record, the latest record for the key is
                            // reloaded and passed to UpdateEmployeeFromEmployment. For the audit
                            // customize-company value, ProcessAuditForKnow then also runs with the
                            // pre-write snapshot.
                            if (tablename.Trim().ToUpper() == "EMPLOYMT") //WFLOW064aa
                            {
                                dtInfoAfterImport = importDAL.LoadTopEmploymentByEmpNoStatusAndDate(objEmpmtKey, db);

                                UpdateEmployeeFromEmployment(dtInfoAfterImport, db);

                                if (accesstoken.Customize_Company == "RES")
                                {
                                    empBAL.ProcessAuditForKnow(objEmpmtKey.EMP_NO, accesstoken.User, tablename, dt_AuditCheckingForResort, db);
                                }
                            }

                            //For Exchange Rate table, generate bonus in [bonus_import]
                            if (tablename.Trim().ToUpper() == "EXRATE") //WFLOW065
                            {
                                EXRATE_OBJ exrateObj = new EXRATE_OBJ();
                                exrateObj.PERIOD = objExRateKey.PERIOD;
                                exrateObj.EXCODE = objExRateKey.EXCODE;
                                exrateObj.EX_RATE = objExRateKey.EX_RATE;
                                exrateObj.CURR = objExRateKey.CURR;
                                exrateObj.CustomizeCompany = accesstoken.Customize_Company;
                                exrateObj.BOOK_KEEPING_RATE = objExRateKey.BOOK_KEEPING_RATE;
                                ImportExRateUpdate(exrateObj, true);
                            }

                            // For the customize-company value tested inside,
                            // UpdateMobileNumberFromEmployee runs after address writes, on both
                            // the insert and the update path.
                            if (tablename.Trim().ToUpper() == "ADDRESSES")//WFLOW097
                            {
                                if (accesstoken.Customize_Company == "DXE")//WFLOW098
                                {
                                    AddressDAL objaddressDAL = new AddressDAL();
                                    objaddressDAL.UpdateMobileNumberFromEmployee("'1'", objAddress.Emp_no, db);
                                }

                            }

                            // A new termination record also updates the employee with status TD,
                            // using values read from the table's first row. LAST_PAYMENT_DATE
                            // equals TERMINATION_DATE when the column is absent, is MinValue when
                            // the value is blank or the sentinel text, and is parsed otherwise.
                            if (tablename.Trim().ToUpper() == "TERMINATION" && isEmpTerminationDate)
                            {
                                EMPLOYEE_OBJ empobj = new EMPLOYEE_OBJ();
                                empobj.EMP_NO = dt.Rows[0]["EMP_NO"].ToString();
                                empobj.TERMINATION_DATE = Convert.ToDateTime(dt.Rows[0]["TERMINATION_DATE"]);
                                empobj.TERMINATION_STATUS = "TD";
                                empobj.LAST_PAYMENT_DATE = dt.Columns.Contains("LAST_PAYMENT_DATE") ? !string.IsNullOrEmpty(dt.Rows[0]["LAST_PAYMENT_DATE"].ToString().Trim()) && dt.Rows[0]["LAST_PAYMENT_DATE"].ToString() != "01/01/1900" ? Convert.ToDateTime(dt.Rows[0]["LAST_PAYMENT_DATE"]) : DateTime.MinValue : empobj.TERMINATION_DATE;
                                empobj.REASON_TERMINATE_CODE = dt.Columns.Contains("REASON_TERMINATE_CODE") ? dt.Rows[0]["REASON_TERMINATE_CODE"].ToString() : "";
                                importDAL.UpdateEmployeeByEmpNoFromTermination(empobj, db);
                                int employeeinsert = 0;
                                TERMINATION_OBJ tmnobj = new TERMINATION_OBJ();
                                tmnobj.EMP_NO = s_EmpNo;
                                tmnobj.PERIOD = pheader.PERIOD;
                                tmnobj.IS_TORMENEX_APPLICATION = pheader.IS_TORMENEX_CUSTOMIZE == "1"; //WFLOW054
                                tmnobj.COUNTRY = pheader.COUNTRY;
                                // ImportTerminationRecord gets true here and false from the
                                // employee update path. isSubReasonCodeExist == 2 tells it whether
                                // both reason codes were filled.
                                ImportTerminationRecord(tmnobj, accesstoken, ref employeeinsert, true, isSubReasonCodeExist == 2);
                            }

                            DataTable dt_info = new DataTable();
                            // Cost-centre allocation needs career data for EMPCODE. Without it the
                            // row reaches continue, which skips the status cells, so the row keeps
                            // the IMPORT_STATUS it arrived with.
                            if (tablename.Trim().ToUpper() == "COSTCTR") //WFLOW099
                            {
                                EmployeeDAL employeeDAL = new EmployeeDAL();
                                DataTable employmentCareer = employeeDAL.LoadCareerDataForModifyPage(objCostCenterKey.EmpCode, db);
                                if (employmentCareer == null || employmentCareer.Rows.Count == 0)
                                {
                                    continue;
                                }
                                string departmentCode = employmentCareer.Rows[0]["DEPARTMENT_CODE"].ToString().Trim();
                                DateTime hireDate = Convert.ToDateTime(employmentCareer.Rows[0]["HIRED_DATE"]);

                                string key = "";
                                decimal costPerc;
                                decimal costPercSum = 0;

                                // Adds up every non-key column as parsed by
                                // EmployeeBAL.ConvertDecimal, skipping zeros. The total must be
                                // exactly 100, for example 60 plus 40.
                                foreach (DataColumn col in dt.Columns)
                                {
                                    key = col.ColumnName.ToUpper();

                                    if (key == "EMP_CODE" || key == "EMPCODE" || key == "EMP_NO" || key == "EMPNO")
                                    {
                                        continue;
                                    }

                                    costPerc = EmployeeBAL.ConvertDecimal(dr[key].ToString());

                                    if (costPerc == 0)
                                    {
                                        continue;
                                    }
                                    costPercSum += costPerc;
                                }

                                // A total other than 100 only adds a note to errormessage, and no
                                // allocation is written.
                                if (costPercSum != 100)
                                {
                                    errormessage = errormessage + " - Cost allocation did not fulfil the 100%";
                                }
                                else
                                {
                                    int diffCount = 1;
                                    // Existing allocations for the employee and period are deleted
                                    // first. If the returned period string is empty, it is
                                    // replaced by the hire year and month when the hire year is
                                    // not earlier than the header year, or by month 01 of the
                                    // header year otherwise.
                                    string periodChange = importDAL.DeleteCostCenterByEmpNoAndPeriod(objCostCenterKey.EmpCode, pheader.PERIOD, db);

                                    if (periodChange == string.Empty)
                                    {
                                        if (hireDate.Year >= Convert.ToInt32(pheader.PERIOD.Substring(0, 4)))
                                        {
                                            periodChange = hireDate.Year + hireDate.Month.ToString().PadLeft(2, '0');
                                        }
                                        else
                                            periodChange = pheader.PERIOD.Substring(0, 4) + "01";
                                    }

                                    // The header PERIOD is read as year-month digits: the first
                                    // four characters are the year, characters five and six are
                                    // the month, and the whole string as an integer is the
                                    // cut-off.
                                    int cutOffPeriod = Convert.ToInt32(pheader.PERIOD);
                                    int currPeriod = Convert.ToInt32(pheader.PERIOD.Substring(0, 4));
                                    int currPeriodMonth = Convert.ToInt32(pheader.PERIOD.Substring(4, 2));

                                    // diffCount stays 1 unless periodChange falls in a later year
                                    // than the header. With diffCount 1, the list holds the header
                                    // year's months from the cut-off onward, so a header month of
                                    // 07 gives months 07 to 12, six periods.
                                    if (Convert.ToInt32(periodChange.Substring(0, 4)) > Convert.ToInt32(currPeriod))
                                        diffCount = Convert.ToInt32(periodChange.Substring(0, 4)) - currPeriod;
                                    List<string> periodList = new List<string>();
                                    for (int a = 1; a <= diffCount; a++)
                                    {
                                        currPeriod = currPeriod + diffCount - 1;
                                        for (int i = 1; i <= 12; i++)
                                        {
                                            string currdate = currPeriod.ToString() + i.ToString().PadLeft(2, '0');
                                            if (Convert.ToInt32(currdate) >= cutOffPeriod)
                                                periodList.Add(currdate);
                                        }
                                    }
                                    foreach (DataColumn col in dt.Columns)
                                    {
                                        key = col.ColumnName.ToUpper();
                                        if (key == "EMP_CODE" || key == "EMPCODE" || key == "EMP_NO" || key == "EMPNO")
                                        {
                                            continue;
                                        }

                                        costPerc = EmployeeBAL.ConvertDecimal(dr[key].ToString());

                                        if (costPerc == 0)
                                        {
                                            continue;
                                        }

                                        // Each non-zero column writes one allocation per listed
                                        // period through ImportCostCenter, with the column name as
                                        // the cost-centre key and the department from the career
                                        // data. The returned text is added to insert_sql.
                                        for (int i = 0; i < periodList.Count(); i++)
                                        {
                                            insert_sql = insert_sql + ImportCostCenter(objCostCenterKey.EmpCode, key, costPerc, periodList[i], departmentCode, accesstoken);
                                        }
                                    }
                                }
                            }
                        }

                        // Update branch, for rows whose record already exists.
                        if (UpdateStatus == 2)
                        {
                            if (tablename.Trim().ToUpper() == "EMP_PAYITEM_MY")
                            {
                                isEmpnoExistTermTBL = false;
                            }
                            DataTable dtOldData = new DataTable();

                            // For CODE, the stored record is read before the update so the audit
                            // can receive both the old and the new data.
                            if (tablename.Trim().ToUpper() == "CODE")
                            {
                                Code objCODE = new Code();
                                objCODE.Category.Code = objCodeKey.CATEGORY;
                                objCODE.CODE = objCodeKey.CODE;

                                CodeDAL objCODE_DAL = new CodeDAL();
                                System.Data.IDataReader objDR;
                                objDR = objCODE_DAL.Load(objCODE, db);
                                dtOldData.Load(objDR);
                            }

                            // The generic update runs for every table except EXRATE. It is skipped
                            // for EMPLOYEE rows whose termination found no employee, because those
                            // rows were inserted above.
                            if (tablename.Trim().ToUpper() != "EXRATE")
                            {
                                if (!isEmpnoExistTermTBL)
                                {
                                    try
                                    {
                                        // EMPLOYEE and EMP_ALW rows are audited through
                                        // UpdateAuditImportAPI, with the import header table,
                                        // before the update is written.
                                        if (tablename == "EMPLOYEE" || tablename == "EMP_ALW")
                                            empBAL.UpdateAuditImportAPI(dr, tablename, importExcelHeader, AccessTokenConvert(accesstoken), token, db);

                                        // exporttotableUpdate receives the key slots together with
                                        // this row's column list and caret-separated values, and
                                        // its returned text is added to insert_sql.
                                        insert_sql = insert_sql + sqlDAL.exporttotableUpdate(Key_Values, Key_Columns, ex_str, val_str, tablename, db, true);

                                        if (tablename.Trim().ToUpper() == "TAXCAL_F")
                                        {
                                            // TAXCAL_F reads the employee, the period and the
                                            // third value by position, so its first three columns
                                            // must come in that order.
                                            string EmpNo = dr[0].ToString();
                                            string PcsPeriod = dr[1].ToString();
                                            string TaxBorn = dr[2].ToString();
                                            importDAL.UpdateNullValueToDefaultValueTP3(EmpNo, PcsPeriod, TaxBorn, db);
                                        }

                                        // FAMILY also updates the table with the E_ prefix, using
                                        // the same key and values.
                                        if (tablename.Trim().ToUpper() == "FAMILY")
                                        {
                                            //To update into manager
                                            insert_sql = insert_sql + sqlDAL.exporttotableUpdate(Key_Values, Key_Columns, ex_str, val_str, "E_" + tablename, db, true);
                                        }
                                    }
                                    catch (System.Exception ex)
                                    {
                                        throw ex;
                                    }
                                }
                            }

                            if (tablename.Trim().ToUpper() == "EMP_PAYITEM_MY")
                            {
                                // After an EMP_PAYITEM_MY update, UpdateEmpChildFromEmpPayItem
                                // runs for the employee.
                                UpdateEmpChildFromEmpPayItem(db, s_EmpNo);
                            }

                            // For the interface value tested here, the collected text is cleared,
                            // so errMsg reports nothing for the update.
                            if (pheader.InterfaceCompanies == "darwinbox")
                            {
                                insert_sql = "";
                            }

                            // Employee update follow-ups (when not ePassOnly), in order: career,
                            // address, leave and benefit scheme, Chinese name, bank, termination,
                            // shift worker, photo and personal email.
                            if (tablename.Trim().ToUpper() == "EMPLOYEE" && !ePassOnly)
                            {
                                TERMINATION_OBJ tmnobj = new TERMINATION_OBJ();
                                tmnobj.EMP_NO = s_EmpNo;
                                tmnobj.PERIOD = pheader.PERIOD;
                                tmnobj.IS_TORMENEX_APPLICATION = pheader.IS_TORMENEX_CUSTOMIZE == "1"; //WFLOW054
                                tmnobj.COUNTRY = pheader.COUNTRY;

                                // UpdateCareerByEmployeeTable receives the whole table, plus the
                                // PAY_GROUP read for this employee during the column loop.
                                UpdateCareerByEmployeeTable(dt, s_EmpNo, s_PayGroup, AssignInterfaceCompany, CustomizeCompany, accesstoken.User, pheader.PERIOD, pheader.CYCLE, donot_autofill_confirmation_on, true, db, accesstoken);

                                if (isAddrContact)
                                    UpdateAddressFromEmployee(s_EmpNo, empCountry, empEmgCountry, empEmgCountry2, empOverseaCountry, empSpouseCountry, isEmpAddr6, IsAPITermination, accesstoken.Customize_Company, true);
                                if (isAddrCountry)
                                    UpdateLevBefSchemeFromEmployee(dr);

                                if (isEmpAddr && disable_name_zh.Trim() != "1")
                                {
                                    importDAL.UpdateEmployeeChineseName(s_EmpNo, db);
                                }

                                // update empbank for cheque and cash for apbs
                                if (CustomizeCompany == "APBS" && BankID == "CHEQ" && BankBranch.Trim() == string.Empty && BankAcNo.Trim() == string.Empty)
                                {
                                    UpdateBankApbs(s_EmpNo, accesstoken.User, pheader.PERIOD, pheader.CYCLE, db);
                                }
                                // for ultipro only can pass blank value
                                else if (BankID == "CHEQ" && BankBranch.Trim() == "000" && BankAcNo.Trim() == string.Empty)
                                {
                                    UpdateBankApbs(s_EmpNo, accesstoken.User, pheader.PERIOD, pheader.CYCLE, db);
                                }
                                else if (isBank)
                                {
                                    // Otherwise, when all three bank columns exist, the bank info
                                    // is written only for a BankID that is not blank and is
                                    // neither CHEQ nor CASH. The multi-currency flag is passed as
                                    // T or F.
                                    string isMultiCurrency = "F";
                                    if (pheader.IsMultiCurrency)
                                        isMultiCurrency = "T";
                                    if (BankID != "CHEQ" && BankID != "CASH" && BankID.Trim() != "")
                                        UpdateBankInfo(s_EmpNo, BankAcNo, BankID, BankBranch, isMultiCurrency,
                                            accesstoken.Country, accesstoken.User, pheader.PERIOD, pheader.CYCLE, db);
                                }

                                // A termination date later than the sentinel triggers
                                // ImportTerminationRecord with false.
                                if (isEmpTerminationDate)
                                {
                                    int employeeinsert = 0;
                                    ImportTerminationRecord(tmnobj, accesstoken, ref employeeinsert, false, isSubReasonCodeExist == 2);
                                }
                                if (isEmpTerminationDateEmpty)
                                {
                                    //import setup - import.remove_termination_emp_api - 0 - remove ter tag / 1 - remove tag and remove record from termination table
                                    string dte_term_emp_api_setup = p_oESETUP0DAL.LoadSetupParam(new ESetup0 { Category = "ePayroll", Param = "remove_termination_emp_api" }, db);
                                    //termination record also removed
                                    if(dte_term_emp_api_setup == "1")
                                    {
                                        // When remove_termination_emp_api is "1", the first
                                        // termination record loaded for the employee is deleted by
                                        // its ID. Any other setting value changes nothing in this
                                        // method.
                                        Employee termEmp = new Employee();
                                        TerminationDAL termDAL = new TerminationDAL();
                                        termEmp.No = s_EmpNo;
                                        DataTable termRecord = termDAL.LoadTerminationRecordByEmpNo(termEmp, db);
                                        if(termRecord.Rows.Count > 0)
                                        {
                                            object Value = termRecord.Rows[0]["ID"];
                                            termEmp.AutoID = Convert.ToInt32(Value);
                                            empBAL.DeleteTerminatedRecord(termEmp, AccessTokenConvert(accesstoken));
                                        }
                                    }
                                    
                                }
                                // to update shift_worker value to employment table
                                if (accesstoken.Customize_Company == "ultipro"
                                    || !String.IsNullOrEmpty(IsShiftWorker))
                                {
                                    // The shift-worker value is written when it is not empty or,
                                    // for the customize-company value tested above, even when it
                                    // is empty.
                                    EMPLOYMENT_OBJ objEmpmt = new EMPLOYMENT_OBJ();
                                    objEmpmt.SHIFT_WORKER = IsShiftWorker;
                                    objEmpmt.EMP_NO = s_EmpNo;
                                    importDAL.UpdateShiftWorker(objEmpmt, db);
                                }

                                // The photo is written whenever the column was present, with null
                                // when the cell held no bytes.
                                if (IsPhotoExist)
                                {
                                    EmployeeDAL empDAL = new EmployeeDAL();
                                    empDAL.UpdatePhoto(s_EmpNo, PhotoByte, db);
                                }
                                // When the column was present, the personal email goes to the
                                // address record through UpdatePersonalEmailByEmpNo, even if it is
                                // blank.
                                if (IsPersonalEmailContain)
                                {
                                    AddressDAL addDAL = new AddressDAL();
                                    addDAL.UpdatePersonalEmailByEmpNo(s_EmpNo, empPersonalEmail, db);
                                }
                            }

                            // The termination update repeats the insert-path steps: the employee
                            // gets status TD and the derived last payment date, then
                            // ImportTerminationRecord is called with true.
                            if (tablename.Trim().ToUpper() == "TERMINATION" && isEmpTerminationDate)
                            {
                                EMPLOYEE_OBJ empobj = new EMPLOYEE_OBJ();
                                empobj.EMP_NO = dt.Rows[0]["EMP_NO"].ToString();
                                empobj.TERMINATION_DATE = Convert.ToDateTime(dt.Rows[0]["TERMINATION_DATE"]);
                                empobj.TERMINATION_STATUS = "TD";
                                empobj.LAST_PAYMENT_DATE = dt.Columns.Contains("LAST_PAYMENT_DATE") ? !string.IsNullOrEmpty(dt.Rows[0]["LAST_PAYMENT_DATE"].ToString().Trim()) && dt.Rows[0]["LAST_PAYMENT_DATE"].ToString() != "01/01/1900" ? Convert.ToDateTime(dt.Rows[0]["LAST_PAYMENT_DATE"]) : DateTime.MinValue : empobj.TERMINATION_DATE;
                                empobj.REASON_TERMINATE_CODE = dt.Columns.Contains("REASON_TERMINATE_CODE") ? dt.Rows[0]["REASON_TERMINATE_CODE"].ToString() : "";
                                importDAL.UpdateEmployeeByEmpNoFromTermination(empobj, db);

                                int employeeinsert = 0;
                                TERMINATION_OBJ tmnobj = new TERMINATION_OBJ();
                                tmnobj.EMP_NO = s_EmpNo;
                                tmnobj.PERIOD = pheader.PERIOD;
                                tmnobj.IS_TORMENEX_APPLICATION = pheader.IS_TORMENEX_CUSTOMIZE == "1"; //WFLOW054
                                tmnobj.COUNTRY = pheader.COUNTRY;

                                ImportTerminationRecord(tmnobj, accesstoken, ref employeeinsert, true, isSubReasonCodeExist == 2);
                            }

                            // Career progression after an update repeats the insert-path call and
                            // again replaces the pay effective date with the header CustomDate.
                            if (tablename.Trim().ToUpper() == "EMP_PROS") //WFLOW068
                            {
                                EMPPROS_OBJ objemppros = new EMPPROS_OBJ();
                                objemppros.PERIOD = pheader.PERIOD;
                                objemppros.COUNTRY = pheader.COUNTRY;
                                EmpProsKey.PAY_EFFECTIVE_DATE = pheader.CustomDate;

                                objemppros.EMP_NO = s_EmpNo;
                                objemppros.IS_TORMENEX_APPLICATION = pheader.IS_TORMENEX_CUSTOMIZE == "1";  //WFLOW059
                                objemppros.EXCLUDE_COL = ex_str;

                                pheader.IsGenerateChildTable = "T";
                                ImportCareerProgression(objemppros, EmpProsKey, pheader.IsGenerateChildTable, isSalaryUpdate, salaryfieldUpdate, pheader.InterfaceCompanies, accesstoken, "");
                                if (isProCodeExist == 2)
                                {
                                    UpdateSubCodeByCareer(db, emppros_key);
                                }
                            }

                            if (tablename.Trim().ToUpper() == "EMP_PAYITEM_MY" && isAccNo)
                            {
                                Dictionary<string, object> obj_inputs3 = new Dictionary<string, object>();
                                obj_inputs3.Add("EPF_ACC_NO", AccountNo);

                                UpdateCpfReference(obj_inputs3);
                            }

                            if (tablename.Trim().ToUpper() == "IRDX8A") //WFLOW070
                            {
                                IRDX8A_OBJ IR8AObj = new IRDX8A_OBJ();
                                IR8AObj.EMPCODE = objIR8AKey.EMPCODE;
                                IR8AObj.YEAR = objIR8AKey.YEAR;
                                IR8AObj.COMPANYCODE = objIR8AKey.COMPANYCODE;
                                IR8AObj.BATCH_IND = objIR8AKey.BATCH_IND;
                                IR8AObj.REC_ID = objIR8AKey.REC_ID;

                                ImportIRDX8A(IR8AObj);
                            }

                            if (tablename.Trim().ToUpper() == "IR8A_ADJ") //WFLOW072
                            {//WFLOW073
                                ImportIR8AADJ(objIR8AADJKey);
                            }
                            
                            // Code update: ImportCodeUpdate gets true, and the audit gets the old
                            // record loaded before the update, with the code and category in its
                            // message.
                            if (tablename.Trim().ToUpper() == "CODE") //WFLOW074
                            {
                                CODE_OBJ IR8ACODEObj = new CODE_OBJ();
                                IR8ACODEObj.CATEGORY = objCodeKey.CATEGORY;
                                IR8ACODEObj.CODE = objCodeKey.CODE;
                                ImportCodeUpdate(IR8ACODEObj, true);

                                DataTable dtinfo = new DataTable();
                                dtinfo = dr.Table.Clone();
                                dtinfo.ImportRow(dr);

                                AuditImportByTable(dtinfo, dtOldData, tablename, importUser, pheader.PERIOD, pheader.CYCLE, db, "Import CODE record. Code: " + IR8ACODEObj.CODE + ", Category: " + IR8ACODEObj.CATEGORY);
                            }

                            // The allowance master is refreshed the same way as on insert, and the
                            // header PERIOD again wins over the year.
                            if (tablename.Trim().ToUpper() == "ALLOWNCE")
                            {
                                Allowance objAllowance = new Allowance();
                                objAllowance.Code = allowCode;
                                objAllowance.Period.Value = s_Year;
                                objAllowance.Esetup0.PayrollCustomTORMENEX = pheader.IS_TORMENEX_CUSTOMIZE;
                                objAllowance.Esetup0.Multicurrency = pheader.IsMultiCurrency ? "MULTI" : "";
                                objAllowance.CustomizeCompany = accesstoken.Customize_Company;
                                objAllowance.Country.Code = accesstoken.Country;
                                objAllowance.Period.Value = pheader.PERIOD;
                                ImportAllowanceMaster(objAllowance);
                            }

                            if (tablename.Trim().ToUpper() == "ADDRESSES")
                            {   //update mobile number also
                                if (accesstoken.Customize_Company == "DXE")
                                {
                                    AddressDAL objaddressDAL = new AddressDAL();
                                    objaddressDAL.UpdateMobileNumberFromEmployee("'1'", objAddress.Emp_no, db);
                                }

                            }

                            // For EMPLOYMT outside the interface value tested here, the latest
                            // employment record is reloaded, and the employee data is refreshed
                            // only when its ID is at least validemployment. Example: with 40
                            // matched, a latest ID of 45 refreshes and 38 does not. An empty
                            // result throws on Rows[0] and fails the row.
                            if (tablename.Trim().ToUpper() == "EMPLOYMT" && pheader.InterfaceCompanies != "Oracle") //WFLOW064aa
                            {
                                dtInfoAfterImport = importDAL.LoadTopEmploymentByEmpNoStatusAndDate(objEmpmtKey, db);

                                int latest_idValue = Convert.ToInt32(dtInfoAfterImport.Rows[0]["ID"]);

                                if (latest_idValue >= validemployment)
                                {
                                    UpdateEmployeeFromEmployment(dtInfoAfterImport, db);
                                }
                            }

                            // For the audit customize-company value, EMPLOYMT and EMPLOYEE updates
                            // are recorded with the pre-write snapshot.
                            if (accesstoken.Customize_Company == "RES" && (tablename.Trim().ToUpper() == "EMPLOYMT" || tablename.Trim().ToUpper() == "EMPLOYEE"))
                            {
                                empBAL.ProcessAuditForKnow(objEmpmtKey.EMP_NO, accesstoken.User, tablename, dt_AuditCheckingForResort, db);
                            }

                            //For Exchange Rate table, generate bonus in [bonus_import]
                            if (tablename.Trim().ToUpper() == "EXRATE")
                            {
                                EXRATE_OBJ exrateObj = new EXRATE_OBJ();
                                exrateObj.PERIOD = objExRateKey.PERIOD;
                                exrateObj.EXCODE = objExRateKey.EXCODE;
                                exrateObj.EX_RATE = objExRateKey.EX_RATE;
                                exrateObj.CURR = objExRateKey.CURR;
                                exrateObj.CustomizeCompany = accesstoken.Customize_Company;
                                exrateObj.BOOK_KEEPING_RATE = objExRateKey.BOOK_KEEPING_RATE;
                                ImportExRateUpdate(exrateObj, true);
                            }
                        }

                        if (tablename.Trim().ToUpper() == "LEV_BEF_SCHEME" && globalType == "L")
                        {
                            LeaveBenefitScheme objLevBf_OLD = new LeaveBenefitScheme();

                            LeaveBenefitSchemeDAL objLevBf_DAL_OLD = new LeaveBenefitSchemeDAL();
                            LeavePromoteDAL objLeavePromoteDAL_OLD = new LeavePromoteDAL();
                            EmployeeDAL employeeDAL = new EmployeeDAL();

                            DataTable dtInfoAfterImport_OLD1 = new DataTable();
                            dtInfoAfterImport_OLD1 = objLevBf_DAL_OLD.LoadTopOneLeaveBenefit(s_EmpNo, db);

                            if (dtInfoAfterImport_OLD1 != null && dtInfoAfterImport_OLD1.Rows.Count > 0)
                            {
                                int latest_idValue_OLD1 = Convert.ToInt32(dtInfoAfterImport_OLD1.Rows[0]["ID"]);
                                //pull data --LV_EFF_DATE,LEAVE_SCHEME,OLD_LV_SCHEME
                                objLevBf_OLD.LV_EFF_DATE = string.IsNullOrEmpty(dt.Rows[0]["LV_EFF_DATE"].ToString().Trim()) || dt.Rows[0]["LV_EFF_DATE"].ToString() == "01/01/1900" ? DateTime.MinValue : Convert.ToDateTime(dt.Rows[0]["LV_EFF_DATE"]);
                                objLevBf_OLD.Employee.No = s_EmpNo;
                                objLevBf_OLD.LEAVE_SCHEME = dt.Rows[0]["LEAVE_SCHEME"].ToString().Trim();
                                objLevBf_OLD.OLD_LV_SCHEME = dt.Rows[0]["OLD_LV_SCHEME"].ToString().Trim();
                                if (dt.Rows[0]["ACTION_CODE"].ToString().Trim() == "N" && UpdateStatus == 2)
                                {
                                    objLevBf_OLD.LV_EFF_DATE = employeeDAL.GetHiredDateByEmpNo(objLevBf_OLD.Employee.No, db);
                                }
                                LeaveBenefitScheme objLvBf_OLD = new LeaveBenefitScheme();
                                objLvBf_OLD.LV_EFF_DATE = objLevBf_OLD.LV_EFF_DATE;
                                objLvBf_OLD.Employee.No = objLevBf_OLD.Employee.No;
                                objLvBf_OLD.LEAVE_SCHEME = objLevBf_OLD.LEAVE_SCHEME;
                                objLvBf_OLD.FK_LV = latest_idValue_OLD1;
                                if (!isEmpNoExist)
                                    objLeavePromoteDAL_OLD.Insert(objLvBf_OLD, db);
                                //ACTION_CODE "N" changes the effective date in the employee table as well
                                if (dt.Rows[0]["ACTION_CODE"].ToString().Trim() == "N")
                                    employeeDAL.UpdateLeaveScheme(objLevBf_OLD, db);
                                else
                                    employeeDAL.UpdateLeaveSchemeNoChangeDate(objLevBf_OLD, db);
                            }
                        }
                        else if (tablename.Trim().ToUpper() == "LEV_BEF_SCHEME" && globalType == "B")
                        {
                            LeaveBenefitScheme objLevBf_OLD = new LeaveBenefitScheme();

                            LeaveBenefitSchemeDAL objLevBf_DAL_OLD = new LeaveBenefitSchemeDAL();
                            EmployeeDAL employeeDAL = new EmployeeDAL();

                            objLevBf_OLD.Employee.No = s_EmpNo;
                            objLevBf_OLD.BENEFIT_SCHEME = dt.Rows[0]["BENEFIT_SCHEME"].ToString().Trim();
                            objLevBf_OLD.OLD_BF_SCHEME = dt.Rows[0]["OLD_BF_SCHEME"].ToString().Trim();
                            if (dt.Columns.Contains("BF_EFF_DATE"))
                                objLevBf_OLD.BF_EFF_DATE = string.IsNullOrEmpty(dt.Rows[0]["BF_EFF_DATE"].ToString().Trim()) || dt.Rows[0]["BF_EFF_DATE"].ToString() == "01/01/1900" ? DateTime.MinValue : Convert.ToDateTime(dt.Rows[0]["BF_EFF_DATE"]);
                            else objLevBf_OLD.BF_EFF_DATE = DateTime.MinValue;

                            employeeDAL.UpdateBenefitScheme(objLevBf_OLD, db);
                        }

                        // Interface bank rows with all bank columns write the bank info for any
                        // BankID other than blank, CHEQ or CASH, on both paths. This call passes
                        // AssignInterfaceCompany and importUser where the employee path passes the
                        // token's country and user.
                        if ((tablename == "EMP_BNK" && (pheader.InterfaceCompanies == "Oracle" || pheader.InterfaceCompanies == "darwinbox")) && isBank)
                        {
                            string isMultiCurrency = "F";
                            if (pheader.IsMultiCurrency)
                                isMultiCurrency = "T";
                            if (BankID != "CHEQ" && BankID != "CASH" && BankID.Trim() != "")
                                UpdateBankInfo(s_EmpNo, BankAcNo, BankID, BankBranch, isMultiCurrency, AssignInterfaceCompany, importUser, pheader.PERIOD, pheader.CYCLE, db);
                        }

                        if (UpdateStatus == 0)
                        {
                            insert_sql = insert_sql + " No Data";
                        }
                        // Reaching this point marks the row Success. The message is Insert for
                        // status 1 and Update otherwise.
                        dr["IMPORT_STATUS"] = "Success";
                        dr["IMPORT_MESSAGE"] = UpdateStatus == 1 ? "Insert" : "Update";
                    }
                    catch (Exception e)
                    {
                        // A row error is recorded in that row's status cells, and the loop
                        // continues with the next row.
                        dr["IMPORT_STATUS"] = "Fail";
                        dr["IMPORT_MESSAGE"] = " Error: " + e.Message;
                    }
                }

            }
            catch (Exception ex)
            {
                // Only failures outside the per-row handling reach here, for example the setup
                // reads, the column list or the address reflow. The transaction is rolled back,
                // and insert_sql is replaced by an error line carrying a timestamp ErrorID, which
                // the finally block returns in errMsg.
                db.TransRollback();
                string errorid = DateTime.Now.ToString("yyyyMMddHHmmss");
                insert_sql = " Error:" + ex.Message + " >>> ErrorID: " + errorid;
                // The log path comes from the LogFilePath app setting, and StreamWriter with true
                // appends to the file.
                string logpath = ConfigurationSettings.AppSettings["LogFilePath"];
                using (StreamWriter objstre = new StreamWriter(logpath, true))
                {
                    objstre.WriteLine(errorid + " " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString() + "  >> " + insert_sql);
                    if (ex != null)
                    {
                        if (ex.Message != null) objstre.WriteLine("Exception Message >> " + ex.Message);
                        if (ex.StackTrace != null) objstre.WriteLine("Exception Stack Trace >> " + ex.StackTrace);
                        // Each nested inner exception is written in turn, following InnerException
                        // until it is null.
                        if (ex.InnerException != null)
                        {
                            Exception innerEx = ex.InnerException;
                            do
                            {
                                objstre.WriteLine("Inner Exception >> " + innerEx.Message + " >> " + (innerEx.StackTrace != null ? innerEx.StackTrace : ""));
                                if (innerEx.InnerException != null)
                                    innerEx = innerEx.InnerException;
                                else innerEx = null;
                            } while (innerEx != null);
                        }
                    }
                    objstre.WriteLine("");
                }
            }
            finally { errMsg = insert_sql; }
        }

        /// <summary>
        /// Wraps a column name in square brackets and doubles any closing bracket inside it, so the
        /// name stays one identifier: A]B becomes [A]]B]. A null name becomes [].
        /// </summary>
        private static string BracketColumnName(string columnName)
        {
            return "[" + (columnName ?? string.Empty).Replace("]", "]]") + "]";
        }
    }
}
