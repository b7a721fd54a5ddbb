/*
 * Turns data sets from an external HR API into payroll imports.
 * ProcessDarWinImportFromAPIStandardDataSet picks a branch from the API name: employee or
 * inactive, career, recurring or claim. It then cleans and maps the staged tables in place and
 * passes each one to ImportApiStandard. All of this runs between TransBegin and TransCommit, with
 * TransRollback on any exception. Rejected rows are removed from the staged tables and recorded in
 * an invalid-data table that is added to the incoming data set, while length and import messages
 * come back as the returned text. The helpers drop blank rows, enforce template lengths, map claim
 * types to allowance codes, derive fund levy class and permit duration, parse bracketed codes, and
 * create missing lookup codes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using EpayrollServiceLibrary;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.DbUtil;


namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class ExportImportBAL:BaseBAL, IExportImportBAL, IDisposable
    {
        #region Private Function
        /// <summary>
        /// Runs in two passes over the distinct values in dtDistinct. The first pass adds a Code
        /// record through CodeDAL, plus a matching dtcode row, for each non-blank value that dtcode
        /// lacks for this Category. The second pass rewrites the CodeComplete column of every
        /// matching dtApiData row from the value text to its code. Returns HighestCode as the last
        /// step that set it left it, so an empty dtDistinct gives 00000001.
        /// </summary>
        private string CheckAndCreateCode(DataTable dtApiData,DataTable dtcode, DataTable dtDistinct,string Category,string CodeComplete,DbConnect db)
        {
            // Starting value for a non-CST category that has no 8-digit numeric code yet, so its
            // first new code is 00000001; once set, the value carries over to later iterations.
            string HighestCode = "00000001";
            foreach (DataRow row in dtDistinct.Rows) //Looping for insert new Code
            {
                if (row[0].ToString().Trim() == string.Empty)
                    continue;

                // Quotes in the value are doubled so the DataTable filter expression stays valid,
                // e.g. Men's Wear becomes Men''s Wear.
                DataRow[] rows = dtcode.Select("CATEGORY='"+ Category + "' AND DESC='" + row[0].ToString().Replace("'", "''") + "'"); 
                if (rows!= null && rows.Length>0)
                {
                    continue;
                }

                // For cost centres the code comes from the text itself: ExtractValues on "Finance
                // (FIN01)" gives FIN01, and text without a bracketed part gives NONE.
                if (Category=="CST")
                {
                    (string Desc,string Code)=ExtractValues(row[0].ToString());
                    HighestCode = Code;
                }

                
                if (Category !="CST")
                {
                       // Non-CST codes are sequential. Only codes of exactly 8 digits count,
                       // compared as numbers, so with 00000009 and 00000012 present the next is
                       // 00000013; codes such as A0000001 or 123 are ignored. This category match
                       // ignores case and surrounding spaces.
                       var matchingCodes = dtcode.AsEnumerable()
                         .Where(codeRow => codeRow.Field<string>("CATEGORY").ToUpper().Trim() == Category.ToUpper().Trim())
                         .Select(codeRow => codeRow.Field<string>("Code"))
                         .Where(value => value != null && value.Length == 8 && value.All(char.IsDigit)) // Filter for 8-digit purely numeric codes
                         .Select(value => long.Parse(value)); // Convert to long for proper numeric comparison

                    // Check if there are any matching codes
                    if (matchingCodes.Any())
                    {
                        // Find the maximum code
                        long maxCode = matchingCodes.Max();
                        HighestCode =(maxCode + 1).ToString("D8");
                    }
                }

                
                // The insert uses the db argument passed in; the CodeComplete name is stored in
                // both completion fields.
                Lorrerex.eSolution.ePayroll.DAL.CodeDAL codeDAL = new Lorrerex.eSolution.ePayroll.DAL.CodeDAL();
                Lorrerex.eSolution.ePayroll.BO.Code code = new Lorrerex.eSolution.ePayroll.BO.Code();
                code.CODE = HighestCode;
                code.Category.Code = Category;
                code.DESC = row[0].ToString();
                code.IsActive = 1;
                code.GroupCode = string.Empty;
                code.CodeComplete1 = CodeComplete;
                code.CodeComplete2 = CodeComplete;
                codeDAL.Insert(code, db);
                // Mirroring the insert in dtcode lets the next value's existence check and
                // maximum-code search, and the second pass, see the new code without reloading
                // from the database.
                DataRow nRow = dtcode.NewRow();
                nRow["Category"] = Category;
                nRow["Code"] = HighestCode;
                // The raw text is stored as Desc, for a cost centre the full "Name (code)" text that
                // is inserted above, so both passes and later imports match the raw value.
                nRow["Desc"] = row[0].ToString();
                nRow["IsActive"] = 1;
                dtcode.Rows.Add(nRow);
                
            }

            //change name

            foreach (DataRow row in dtDistinct.Rows)
            {
                // For SEX, dots are stripped from the distinct value (M. becomes M) and from each
                // API cell below, so both sides compare equal; this edits dtDistinct and dtApiData
                // in place.
                if (Category=="SEX")
                    row[0] = row[0].ToString().Replace(".", "");

                    // Values with no code row in dtcode for this category are skipped, leaving
                    // their API cells unchanged.
                    DataRow[] rows =dtcode.Select("DESC='" + row[0].ToString().Replace("'", "''").Trim() + "' AND Category='"+ Category + "'");
                if (rows == null || rows.Length==0)
                {
                    continue;
                }

                    
                if (rows != null && rows.Length >0)
                {
                    HighestCode = rows[0]["CODE"].ToString().Trim();

                    
                }

                // Every API row is scanned for each distinct value; matching ignores case and
                // surrounding spaces, so finance and FINANCE both take the code found above.
                foreach (DataRow row1 in dtApiData.Rows)
                {
                    if (Category == "SEX")
                    {
                        row1[CodeComplete] = row1[CodeComplete].ToString().Replace(".", "");
                    }

                    if (row1[CodeComplete].ToString().Trim().ToLower()==row[0].ToString().Trim().ToLower())
                    {
                        // Cost-centre cells get the bracketed part of the raw text rather than the
                        // dtcode code, and text without brackets becomes NONE.
                        if (Category == "CST")
                        {
                            (string Desc, string Code) = ExtractValues(row[0].ToString());
                            HighestCode = Code;
                            row1[CodeComplete] = HighestCode;
                        }
                        else
                            row1[CodeComplete] = rows[0]["Code"].ToString();
                    }
                        

                }
            }


           

            return HighestCode;
        }

        /// <summary>
        /// Returns the text inside the first pair of round brackets, e.g. "Sales (CC01)" gives
        /// CC01. When there is no bracketed part it returns the literal NONE, which callers receive
        /// as an ordinary string.
        /// </summary>
        private string CostCenterExtractValueInParentheses(string input)
        {
            string pattern = @"\(([^)]+)\)";
            Regex regex = new Regex(pattern);
            Match match = regex.Match(input);

            if (match.Success)
            {
                return match.Groups[1].Value;
            }
            else
            {
                return "NONE";
            }
        }

        /// <summary>
        /// Splits "Name (code)" text into its trimmed name and bracketed code, e.g. "Finance Dept
        /// (FIN01)" gives (Finance Dept, FIN01). At least one character must come before the
        /// bracket, so "(FIN01)" alone fails to match and returns the whole input with NONE.
        /// </summary>
        private static (string, string) ExtractValues(string input)
        {
            string pattern = @"([^(]+)\(([^)]+)\)";
            Regex regex = new Regex(pattern);
            Match match = regex.Match(input);

            if (match.Success)
            {
                return (match.Groups[1].Value.Trim(), match.Groups[2].Value);
            }
            else
            {
                return (input, "NONE");
            }
        }

        /// <summary>
        /// Rewrites each bank row whose BANK_ID holds a four-digit number in brackets: "Bank A
        /// (1234)" becomes 1234, and the row is marked default with 100 percent and a zero amount.
        /// Blank IDs and IDs without a four-digit bracketed part are left as they are.
        /// </summary>
        private void BankIdExtractInParentheses(DataTable dtBank,DbConnect dbConn)
        {
            // Extract value inside round brackets
            string patternBank = @"\((\d{4})\)";
            Lorrerex.eSolution.ePayroll.DAL.BankDAL bankDAL = new Lorrerex.eSolution.ePayroll.DAL.BankDAL();

            foreach (DataRow row in dtBank.Rows)
            {
                Lorrerex.eSolution.ePayroll.BO.BankMasterSetup bankMasterSetup = new Lorrerex.eSolution.ePayroll.BO.BankMasterSetup();

                if (row["BANK_ID"].ToString().Trim() != string.Empty)
                {
                        Match match = Regex.Match(row["BANK_ID"].ToString().Trim(), patternBank);

                        if (match.Success)
                        {
                            row["BANK_ID"] = match.Groups[1].Value;
                            row["IS_DEFAULT"] = "T";
                            row["PERCENT_"] = 100;
                            row["AMOUNT"] = 0;
                        }
                   
                    }
            }

        }
        #endregion

        #region Public Function
        /// <summary>
        /// Expects ds to hold the template and data tables named for the chosen ApiName, e.g.
        /// EmployeeTemplate and EmployeeData for employee; a missing table is null and fails inside
        /// the try, which rolls back. ApiName is compared in lower case after trimming. An unknown
        /// name imports nothing but still adds the empty invalid table and commits.
        /// </summary>
        public string ProcessDarWinImportFromAPIStandardDataSet(DataSet ds, string ApiName, AccessToken access)
        {

            DbToken dbToken = MiscBAL.initsqlserverDbToken(access);
            OpenDB(dbToken); //Datebase Connection

            // Everything below, including each import, runs between this call and TransCommit, and
            // any exception triggers TransRollback before being rethrown.
            zo.TransBegin(); //BeginTransaction

            // Holds one row per rejected record: API name, column checked, employee number and
            // message. It is added to ds at the end so the caller can report it, and the recurring
            // branch renames it dtInvalidRecurring.
            DataTable dtInvalid =new DataTable("dtInvalidData");
            dtInvalid.Columns.Add("ApiName", typeof(string));
            dtInvalid.Columns.Add("ColumnName", typeof(string));
            dtInvalid.Columns.Add("EmpNo", typeof(string));
            dtInvalid.Columns.Add("Message", typeof(string));
            string logMessage = "";


            try
            {
                string sValidateColumnName = string.Empty;
                PHeader pHeader = new PHeader();
                TDetailDAL dalTDetail = new TDetailDAL();
                
                ESETUP0DAL dalEsetup = new ESETUP0DAL();
                EmployeeDAL dalEmployee = new EmployeeDAL();
                Lorrerex.eSolution.ePayroll.DAL.AllowanceDAL dalAllowance = new Lorrerex.eSolution.ePayroll.DAL.AllowanceDAL();

                pHeader.COUNTRY = "SINGAPORE";
                pHeader.CUSTOMIZE_COMPANY = dalEsetup.GetValueByParameterAndCategory("ePayroll", "customize_company", zo);
                // Current month as yyyyMM, e.g. March 2024 gives 202403; the claim branch reads
                // its first four characters as the allowance year.
                pHeader.PERIOD = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString().PadLeft(2, '0');
                pHeader.PROJECT_START_YEAR = dalEsetup.GetValueByParameterAndCategory("ePayroll", "ent_start_year", zo);
                pHeader.CYCLE = "E"; //default import Enterprise
                pHeader.InterfaceCompanies= "darwinbox";


                #region Employee
                // Both employee and inactive take this branch; they differ only in the fund levy
                // step below.
                if (ApiName.ToLower().Trim() == "employee" || ApiName.ToLower().Trim()=="inactive")
                {
                    DataTable dtTemplateEmployee = ds.Tables["EmployeeTemplate"];
                    DataTable dtTemplateEmployment = ds.Tables["EmploymentTemplate"];
                    DataTable dtTemplateBank = ds.Tables["BankTemplate"];

                    DataTable dtApiEmployeeData = ds.Tables["EmployeeData"];
                    DataTable dtApiEmploymentData = ds.Tables["EmploymentData"];
                    DataTable dtApiBankData = ds.Tables["BankData"];

                    // Called on the raw tables before any row is dropped below, so it receives
                    // every row the API sent.
                    ProcessApiDataCodeAutoInsert(dtApiEmployeeData, dtApiEmploymentData, dtApiBankData, zo);
                    foreach (DataRow row in dtApiEmployeeData.Rows)
                    {
                        //Add Code to calculate the duration here base on foreign pass issue and expircy
                        if (ApiName.ToLower().Trim() == "employee")
                        {
                            // Fund levy class is derived only for employee imports, not inactive
                            // ones, and only when the column exists.
                            if (dtApiEmployeeData.Columns.Contains("FUND_LEVY"))
                            {
                                row["FUND_LEVY"] = GetFundLevy(row);
                            }
                            
                        }


                        // A blank date or the 01/01/1900 placeholder becomes default(DateTime),
                        // which the check below treats as no date.
                        DateTime EmpPassIssueDate = !string.IsNullOrEmpty(row["EMP_PASS_ISSUE_DATE"].ToString().Trim()) && row["EMP_PASS_ISSUE_DATE"].ToString() != "01/01/1900" ? Convert.ToDateTime(row["EMP_PASS_ISSUE_DATE"]) : new DateTime();
                        DateTime EmpPassExpiry = !string.IsNullOrEmpty(row["EMP_PASS_EXPIRY"].ToString().Trim()) && row["EMP_PASS_EXPIRY"].ToString() != "01/01/1900" ? Convert.ToDateTime(row["EMP_PASS_EXPIRY"]) : new DateTime();
                        
                        row["WORKPERMIT_DURATION"] = 0;
                        if (EmpPassIssueDate != new DateTime() && EmpPassExpiry != new DateTime())
                        {
                            // Only calendar years are compared: issue 15/06/2021 and expiry
                            // 14/06/2023 give 2, although the span is just under two years. A
                            // negative difference or a missing date leaves the duration at 0.
                            int diffInYears = EmpPassExpiry.Year - EmpPassIssueDate.Year;
                            if (diffInYears >= 0)
                            {
                                row["WORKPERMIT_DURATION"] = diffInYears;
                            }
                        }


                        //END of New Calculation

                    }

                    //Remove not EmpCode
                    DeleteEmptyData(dtInvalid, dtApiEmployeeData, "EMP_NO", "EMP_NO",ApiName);
                    // Employment rows with a blank FESTIVAL_ADVANCE are removed without an
                    // invalid-data entry; see DeleteEmptyData.
                    DeleteEmptyData(dtInvalid, dtApiEmploymentData, "FESTIVAL_ADVANCE", "EMP_NO", ApiName);
                    // Bank rows are removed when the account number is blank or reads none, or
                    // when the bank ID or branch is blank; each removal is logged against EMP_NO.
                    DeleteEmptyData(dtInvalid, dtApiBankData, "BANK_AC_NO", "EMP_NO", ApiName);
                    DeleteEmptyData(dtInvalid, dtApiBankData, "BANK_ID", "EMP_NO", ApiName);
                    DeleteEmptyData(dtInvalid, dtApiBankData, "BANK_BRANCH", "EMP_NO", ApiName);

                    // Rows whose text exceeds the template length are removed before import and
                    // described in the returned text. For EmployeeData, so are rows with a company
                    // code not found in the company setup.
                    sValidateColumnName = ValidateAndCleanDataTable("EMP_NO",dtApiEmployeeData,dtTemplateEmployee);
                    if(sValidateColumnName != string.Empty)
                                { logMessage = "**Validate Data Max Length**\r\n" + sValidateColumnName + "\r\n----\r\n"; }
                    sValidateColumnName = string.Empty;
                    sValidateColumnName = ValidateAndCleanDataTable("EMP_NO", dtApiEmploymentData, dtTemplateEmployment);
                    if (sValidateColumnName != string.Empty)
                    { logMessage = "**Validate Data Max Length**\r\n" + sValidateColumnName + "\r\n----\r\n"; }
                    sValidateColumnName = string.Empty;
                    sValidateColumnName = ValidateAndCleanDataTable("EMP_NO", dtApiBankData, dtTemplateBank);
                    if (sValidateColumnName != string.Empty)
                    { logMessage = "**Validate Data Max Length**\r\n" + sValidateColumnName + "\r\n----\r\n"; }
                    sValidateColumnName = string.Empty;

                    // Employee, employment and bank tables are imported in that order, each
                    // against its own template and target name. Any text left in
                    // sValidateColumnName is appended under a heading and then cleared for the
                    // next call.
                    ImportApiStandard(pHeader, ref dtApiEmployeeData, ref sValidateColumnName, dtTemplateEmployee, "EMPLOYEE", zo, AccessTokenConvert(access), dbToken);
                    if (sValidateColumnName != string.Empty)
                    {
                        logMessage = logMessage + "\r\nEmployee\r\n======\r\n" + sValidateColumnName;
                        sValidateColumnName = string.Empty;
                    }

                    

                    ImportApiStandard(pHeader, ref dtApiEmploymentData, ref sValidateColumnName, dtTemplateEmployment, "EMPLOYMT", zo, AccessTokenConvert(access), dbToken);
                    if (sValidateColumnName != string.Empty)
                    {
                        logMessage = logMessage + "\r\nEmployment\r\n======\r\n" + sValidateColumnName;
                        sValidateColumnName = string.Empty;
                    }

                    ImportApiStandard(pHeader, ref dtApiBankData, ref sValidateColumnName, dtTemplateBank, "EMP_BNK", zo, AccessTokenConvert(access), dbToken);
                    if (sValidateColumnName != string.Empty)
                    {
                        logMessage = logMessage + "\r\nEmployee Bank\r\n======\r\n" + sValidateColumnName;
                        sValidateColumnName = string.Empty;
                    }


                }
                #endregion
                #region Career
                if (ApiName.ToLower().Trim() == "career")
                {
                    EmployeeProgressionDAL dalProgression = new EmployeeProgressionDAL();

                    DataTable dtTemplateCareer = ds.Tables["CareerTemplate"];
                    DataTable dtApiCareer = ds.Tables["CareerData"];
                    DataTable dtApiEmployee = ds.Tables["EmployeeData"];
                    // Employee records already in the database, used to fill the organisation
                    // fields of each career row.
                    DataTable dtEmployee = dalEmployee.GetAllEmployee2(zo);

                    ProcessApiDataCodeAutoInsertCareer(dtApiCareer,zo);

                    foreach (DataRow row in dtApiCareer.Rows)
                    {
                        // Blank amounts become 0, so the salary test below sees "0" rather than an
                        // empty string.
                        if (row["OLD_SALARY"].ToString().Trim() == string.Empty) row["OLD_SALARY"] = 0;
                        if (row["NEW_SALARY"].ToString().Trim() == string.Empty) row["NEW_SALARY"] = 0;
                        if (row["INCREMENT_AMT"].ToString().Trim() == string.Empty) row["INCREMENT_AMT"] = 0;

                        
                            
                        //Add Column to fill from Employee End

                        DataRow[] rowsEmpData = dtApiEmployee.Select("EMP_NO='"+ row["EMP_NO"].ToString() + "'");

                        // Looks in the database first and falls back to the API employee data, so
                        // an employee arriving in the same batch can still be resolved. When
                        // rowsEmpData is non-empty, this fallback uses the same filter, so
                        // Employees[0] exists inside the block below.
                        DataRow[] Employees = dtEmployee.Select("EMP_NO='" + row["EMP_NO"].ToString() + "'");
                        if (Employees == null || Employees.Length==0)
                        {
                            Employees = dtApiEmployee.Select("EMP_NO='" + row["EMP_NO"].ToString() + "'");
                        }


                        // Only employees present in the API employee data get a CODE and
                        // PROGRESSION_DATE; other rows keep what they had and are removed by the
                        // blank checks below if those fields are empty.
                        if (rowsEmpData != null && rowsEmpData.Length>0) {

                            // An old salary of 0 marks a joiner: the new salary is copied to old
                            // and the code is FJOIN, otherwise the code is DboxChg. The test is on
                            // the text, so a stored 0.00 counts as a change, not a join.
                            if (row["OLD_SALARY"].ToString() == "0")
                            {
                                row["OLD_SALARY"] = row["NEW_SALARY"];
                                row["CODE"] = "FJOIN";
                            }
                            else { row["CODE"] = "DboxChg";
                                
                            }

                            // Organisation fields come from the resolved employee record, not from
                            // the API career row.
                            row["CATEGORY"] = Employees[0]["CATEGORY_CODE"];
                            row["COST_CENTRE"] = Employees[0]["COST_CENTRE_CODE"];
                            row["CLASSIFICATION_CODE"] = Employees[0]["CLASSIFICATION_CODE"];
                            row["JOBGRADE"] = Employees[0]["JOB_GRADE_CODE"];
                            row["PROGRESSION_DATE"] = row["PAY_EFFECTIVE_DATE"];
                        }
                    }

                    // Rows without a progression code or date are removed and logged as empty
                    // data.
                    DeleteEmptyData(dtInvalid, dtApiCareer, "CODE", "EMP_NO", ApiName);
                    DeleteEmptyData(dtInvalid, dtApiCareer, "PROGRESSION_DATE", "EMP_NO", ApiName);

                    sValidateColumnName = ValidateAndCleanDataTable("EMP_NO",dtApiCareer,dtTemplateCareer);
                    if (sValidateColumnName != string.Empty)
                    { logMessage = "**Validate Data Max Length**\r\n" + sValidateColumnName + "\r\n----\r\n"; }
                    sValidateColumnName = string.Empty;

                    ImportApiStandard(pHeader, ref dtApiCareer, ref sValidateColumnName, dtTemplateCareer, "EMP_PROS", zo, AccessTokenConvert(access), dbToken);
                    if (sValidateColumnName != string.Empty)
                    {
                        logMessage = logMessage + "\r\nCareer\r\n======\r\n" + sValidateColumnName;
                        sValidateColumnName = string.Empty;
                    }
                }
                #endregion
                #region Recuring
                if (ApiName.ToLower().Trim() == "recurring")
                {
                    Period period = new Period();
                    period.Year = DateTime.Now.Year.ToString();
                    // Allowances for the current calendar year. API rows name an allowance by its
                    // description, which is looked up here.
                    DataTable dtAllow = dalAllowance.LoadByYear(period,zo);

                    DataTable dtTemplateRecuring = ds.Tables["RecurringTemplate"];
                    
                    DataTable dtApiRecuring = ds.Tables["RecurringData"];

                    dtInvalid.TableName = "dtInvalidRecurring";
                    List<DataRow> markForDelete = new List<DataRow>();
                    DataTable dtEmployee = dalEmployee.GetAllEmployee2(zo);
                    List<DataRow> markToDelete = new List<DataRow>();
                    // Rows for employees not yet in the database are removed without an
                    // invalid-data entry. They are collected first so that Rows is not changed
                    // while it is being iterated.
                    foreach (DataRow row1 in dtApiRecuring.Rows)
                    {
                        DataRow[] rows = dtEmployee.Select("EMP_NO='" + row1["EMP_NO"].ToString() + "'");
                        if (rows == null || rows.Length == 0)
                            markToDelete.Add(row1);
                        
                    }

                    // Remove the marked rows
                    foreach (DataRow row in markToDelete)
                    {
                        dtApiRecuring.Rows.Remove(row);
                    }
                    dtApiRecuring.AcceptChanges();

                    foreach (DataRow row in dtApiRecuring.Rows)
                    {
                        string allowTypeAPI = row["ALLOW_CODE"].ToString().Trim();

                        // Quotes in the description are doubled for the filter. On a match the
                        // description is replaced by the allowance code; otherwise the row is
                        // logged under ALLOW_CODE and marked for removal.
                        DataRow[] dr = dtAllow.Select("DESC='" + allowTypeAPI.Replace("'", "''") + "'");
                        if (dr == null || dr.Length == 0)
                        {
                            row["IMPORT_MESSAGE"] = "Allowance code not found";
                            row["IMPORT_STATUS"] = "Fail";
                            DataRow emptyRow = dtInvalid.NewRow();
                            emptyRow["EmpNo"] = row["EMP_NO"];
                            emptyRow["ApiName"] = ApiName;
                            emptyRow["ColumnName"] = "ALLOW_CODE";
                            emptyRow["Message"] = "Empty Data.";
                            dtInvalid.Rows.Add(emptyRow);

                            markForDelete.Add(row);
                        }
                        else
                        {
                            row["ALLOW_CODE"] = dr[0]["ALLOW_CODE"];
                        }

                    }

                    // dtInvalid was created fresh for this call, so any rows in it here come from
                    // the lookup above. Delete followed by AcceptChanges removes the marked rows
                    // from the table.
                    if (dtInvalid != null && dtInvalid.Rows.Count > 0)
                    {
                        // Remove the marked rows
                        foreach (DataRow row in markForDelete)
                        {
                            row.Delete();
                        }
                        dtApiRecuring.AcceptChanges();
                    }

                    sValidateColumnName = ValidateAndCleanDataTable("EMP_NO", dtApiRecuring, dtTemplateRecuring);
                    if (sValidateColumnName != string.Empty)
                    { logMessage = "**Validate Data Max Length**\r\n" + sValidateColumnName + "\r\n----\r\n"; }
                    sValidateColumnName = string.Empty;

                    ImportApiStandard(pHeader, ref dtApiRecuring, ref sValidateColumnName, dtTemplateRecuring, "EMP_ALW", zo, AccessTokenConvert(access), dbToken);
                    if (sValidateColumnName != string.Empty)
                    {
                        logMessage = logMessage + "\r\nRecurring\r\n======\r\n" + sValidateColumnName;
                        sValidateColumnName = string.Empty;
                    }
                }
                #endregion
                #region Claim
                if (ApiName.ToLower().Trim() == "claim")
                {
                    DataTable dtTemplateClaim = ds.Tables["ClaimTemplate"];

                    DataTable dtApiCalim = ds.Tables["ClaimData"];

                    DataTable dtClaimTemplateItem = ds.Tables["ClaimTemplateItem"];

                    

                    DataTable dtApiCalimItem = ds.Tables["ClaimDataItem"];

                    // Maps item claim types to allowance codes for the period year, removes
                    // failing items and claims left without items, and adds failures to dtInvalid.
                    GetValidateClaimType(pHeader.PERIOD.Substring(0, 4), ApiName, dtClaimTemplateItem, ref dtApiCalimItem, ref dtApiCalim, ref dtInvalid, zo);

                    // Header and item tables are imported separately, headers first, and each only
                    // when rows remain.
                    if (dtApiCalim.Rows.Count>0)
                    {
                        ImportApiStandard(pHeader, ref dtApiCalim, ref sValidateColumnName, dtTemplateClaim, "ReimbursementList", zo, AccessTokenConvert(access), dbToken);
                        if (sValidateColumnName != string.Empty)
                        {
                            logMessage = logMessage + "\r\nReimbursement List\r\n======\r\n" + sValidateColumnName;
                            sValidateColumnName = string.Empty;
                        }
                    }

                    if (dtApiCalimItem.Rows.Count>0)
                    {
                        ImportApiStandard(pHeader, ref dtApiCalimItem, ref sValidateColumnName, dtClaimTemplateItem, "ReimbursementList_Item", zo, AccessTokenConvert(access), dbToken);
                        if (sValidateColumnName != string.Empty)
                        {
                            logMessage = logMessage + "\r\nReimbursement List Items\r\n======\r\n" + sValidateColumnName;
                            sValidateColumnName = string.Empty;
                        }
                    }
                    
                }
                #endregion

               

                // Adding the table exposes rejected records to the caller through ds. If ds
                // already holds a table of that name, Add throws and the whole import is rolled
                // back.
                ds.Tables.Add(dtInvalid);



                // Reached only when every step of the chosen branch finished without throwing.
                zo.TransCommit();
            }
            catch (Exception ex)
            {
                zo.TransRollback();
                throw ex;
            }
            // Empty when no validation or import step produced text.
            return logMessage;
        }

        /// <summary>
        /// Writes one console line with the employee name and the current and total row counts.
        /// </summary>
        private void DisplayProgress(int currentRow, int totalRows, string EmpName)
        {
            // Display the progress on the console
            Console.WriteLine($"\rProgress: {EmpName} - ({currentRow}/{totalRows})");
        }


        #endregion

        

        #region Private and Public Method
        /// <summary>
        /// Removes every row of dt whose ChekcColumn is blank, or whose BANK_AC_NO reads none in
        /// any case, and logs each one in dtInvalid keyed by EmpColumnName. Rows are collected
        /// first and removed afterwards, because removing during the foreach would break the
        /// enumeration.
        /// </summary>
        private void DeleteEmptyData(DataTable dtInvalid,DataTable dt, string ChekcColumn, string EmpColumnName,string ApiName)
        {
            List<DataRow> markToDelete = new List<DataRow>();
            
            // Mark rows to be deleted
            foreach (DataRow row in dt.Rows)
            {
                if (row[ChekcColumn].ToString().Trim() == string.Empty || ChekcColumn == "BANK_AC_NO"&& row["BANK_AC_NO"].ToString().Trim().ToLower()=="none")
                {
                    markToDelete.Add(row);

                    DataRow emptyRow = dtInvalid.NewRow();
                    emptyRow["EmpNo"] = row[EmpColumnName];
                    emptyRow["ApiName"] = ApiName;
                    emptyRow["ColumnName"] = ChekcColumn;
                    emptyRow["Message"] = "Empty Data.";
                    // The continue comes after the row is marked, so for FESTIVAL_ADVANCE only the
                    // log entry is skipped.
                    if(ChekcColumn== "FESTIVAL_ADVANCE")
                        continue;

                    dtInvalid.Rows.Add(emptyRow);
                    
                }
            }

            // Remove the marked rows
            foreach (DataRow row in markToDelete)
            {
                dt.Rows.Remove(row);
            }

            // Accept the changes to update the DataTable
            dt.AcceptChanges();
        }

        /// <summary>
        /// Decides the fund levy class in this order. NATIONAL_CODE SING gives CLASS1 whatever the
        /// IC. An IC starting with S or T gives PR only when PR_APPROVE_DATE is after 1900.
        /// Anything else, including absent columns or a blank IC, gives NONE. E.g. IC S1234567A
        /// with a 2015 approval date gives PR, and the same IC with a blank date gives NONE.
        /// </summary>
        public string GetFundLevy(DataRow row)
        {
            string NewIC = string.Empty;
            DateTime prApproveDate=new DateTime();
            string NationalityCode = string.Empty;
            string LogOnPeriod = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString().PadLeft(2, '0');

            if (row.Table.Columns.Contains("NEW_IC"))
                NewIC = row["NEW_IC"].ToString();
           if (row.Table.Columns.Contains("NATIONAL_CODE"))
                NationalityCode = row["NATIONAL_CODE"].ToString();
            if (row.Table.Columns.Contains("PR_APPROVE_DATE"))
                prApproveDate = Convert.ToDateTime((row["PR_APPROVE_DATE"].ToString()!=string.Empty) ?row["PR_APPROVE_DATE"]: new DateTime());

            if (NationalityCode.ToUpper().Trim()=="SING") 
                return "CLASS1";

            if (NewIC !=string.Empty)
            {
                if (NewIC.Substring(0, 1) == "S" || NewIC.Substring(0, 1) == "T")
                {
                    if (prApproveDate.Year > 1900)
                        return "PR";
                    else
                        return "NONE";
                }
                else
                {
                    return "NONE";
                }
            }
                
            else
                return "NONE";

        }

        /// <summary>
        /// Returns the years between dDate and a yyyyMM period, counting whole months, ignoring the
        /// day, rounded to two places. E.g. 10/03/2020 and 202406: 2024*12+6 minus 2020*12+3 is 51
        /// months, and 51/12 = 4.25. LogOnPeriod needs at least six characters or Substring throws;
        /// a date after the period gives a negative result.
        /// </summary>
        public static double CalYear(DateTime dDate, string LogOnPeriod)
        {


            int iLogOnYear = 0, iLogOnMonth = 0, iLogOnDay = 0;
            double iRet = 0;
            iLogOnYear = dDate.Year;
            iLogOnMonth = dDate.Month;
            iLogOnDay = dDate.Day;

            iRet =Int32.Parse(LogOnPeriod.Substring(4,2)) +Int32.Parse(LogOnPeriod.Substring(0,4)) *12 -(iLogOnYear * 12 + iLogOnMonth);
            return Math.Round(iRet / 12, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Works on the claim tables in three steps. Template items with a non-zero TDMappingType
        /// load a category mapping that rewrites each item's ClaimType from its API text. Each
        /// item's ClaimType must then be an allowance code for Year: matches fill allowancecode,
        /// and misses are logged under the parent claim's EMPNO and removed. Finally, claims left
        /// with no items are removed without a log entry.
        /// </summary>
        private void GetValidateClaimType(string Year, string ApiName, DataTable dtClaimTemplateItem, ref DataTable dtApiCalimItem, ref DataTable dtApiCalim, ref DataTable dtInvalid, DbConnect dbconn)
        {
            Lorrerex.eSolution.ePayroll.DAL.AllowanceDAL dalAllowance = new Lorrerex.eSolution.ePayroll.DAL.AllowanceDAL();
            Period period = new Period();
            period.Year = Year;
            DataTable dtAllow = dalAllowance.LoadByYear(period, dbconn);

            List<DataRow> markToDelete = new List<DataRow>();
            
            foreach (DataRow row1 in dtClaimTemplateItem.Rows)
            {
                string TDMappingType = row1["TDMappingType"].ToString();
         
                if (TDMappingType == "0")
                {
                    continue;
                }
                Category category = new Category();
                // TDMappingType must be numeric; any other non-zero text makes Convert.ToInt32
                // throw.
                category.ID = Convert.ToInt32(TDMappingType);

                MappingDAL DalMapping = new MappingDAL();
                DataTable dtCategoryMapping = DalMapping.Load(category, dbconn);


                foreach (DataRow row in dtApiCalimItem.Rows)
                {
                    // Spaces and case are ignored on both sides, so Travel Claim matches a
                    // secondvalue of travelclaim, and the first matching row's firstvalue wins. A
                    // later template row can rewrite an item that an earlier one already mapped.
                    var claimTypeValue = row["ClaimType"].ToString().Replace(" ", "").Trim();

                    var filteredRows = dtCategoryMapping.AsEnumerable()
                                         .Where(r => r["secondvalue"].ToString().Replace(" ", "").Trim().ToLower() == claimTypeValue.ToLower())
                                         .ToArray();

                    if (filteredRows.Any())
                    {
                        row["ClaimType"] = filteredRows[0]["firstvalue"].ToString().Trim();
                    }

                }
            }

            foreach (DataRow row2 in dtApiCalimItem.Rows)
            {
                string ApplyExpenseId = row2["ParentId"].ToString().Trim();
                string ClaimType = row2["ClaimType"].ToString().Trim();

                // Each item needs a parent claim with the same AppliedExpenseId, since rows[0] is
                // read when logging a miss.
                DataRow[] rows = dtApiCalim.Select("AppliedExpenseId='" + ApplyExpenseId + "'");

                DataRow[] rows1 = dtAllow.Select("ALLOW_CODE='" + ClaimType + "'");
                if (rows1 == null || rows1.Length == 0)
                {
                    DataRow emptyRow = dtInvalid.NewRow();
                    emptyRow["EmpNo"] = rows[0]["EMPNO"].ToString().Trim();
                    emptyRow["ApiName"] = ApiName;
                    emptyRow["ColumnName"] = "ClaimType";
                    emptyRow["Message"] = ClaimType;
                    dtInvalid.Rows.Add(emptyRow);

                    markToDelete.Add(row2);
                }
                else
                {
                    row2["allowancecode"] = rows1[0]["ALLOW_CODE"].ToString().Trim();
                }

            }

            // Removal happens after the loop so Rows is not changed while being enumerated; rows
            // flagged with errors are kept.
            if (markToDelete.Count > 0)
            {
                foreach (DataRow row in markToDelete)
                {
                    if(!row.HasErrors)
                    dtApiCalimItem.Rows.Remove(row);
                }

            }
            markToDelete.Clear();
            markToDelete = new List<DataRow>();
            foreach (DataRow row2 in dtApiCalim.Rows)
            {
                string ApplyExpenseId = row2["AppliedExpenseId"].ToString().Trim();

                // A claim whose items were all removed above, or that never had any, is dropped
                // here.
                DataRow[] rows = dtApiCalimItem.Select("ParentId='" + ApplyExpenseId + "'");
                if (rows == null || rows.Length == 0)
                {
                    markToDelete.Add(row2);
                }
            }

            if (markToDelete.Count > 0)
            {
                foreach (DataRow row in markToDelete)
                {
                    if (!row.HasErrors)
                        dtApiCalim.Rows.Remove(row);
                }

            }
        }

        /// <summary>
        /// Checks each column listed in schemaTable against its TDLength and removes rows whose
        /// string value is longer, returning one line of text per problem. KeyField names the
        /// column quoted in each message. A null TDLength means no limit, and 0 skips the column
        /// entirely. A listed column absent from dataTable is reported but removes nothing.
        /// </summary>
        private string ValidateAndCleanDataTable(string KeyField, DataTable dataTable, DataTable schemaTable)
        {
            string errors = string.Empty;
            List<DataRow> rowsToRemove = new List<DataRow>();
            DataTable dtCompanyCountry = new DataTable();
            DataTable dtInvalidData = new DataTable();
            // Company codes are looked up only for the EmployeeData table; for other tables the
            // lookup stays an empty table.
            if (dataTable.TableName.ToLower().Trim() =="employeedata")
            {
                Lorrerex.eSolution.ePayroll.DAL.SQLDAL sqlDAL = new Lorrerex.eSolution.ePayroll.DAL.SQLDAL();
                Search search = new Search();
                List<Search> searches = new List<Search>();
                search.SearchType = "COUNTRY";
                search.SearchParam = "SINGAPORE";
                searches.Add(search);
                search.SearchType = "PROFILECODE";
                search.SearchParam = "DEFAULT";
                searches.Add(search);

                dtCompanyCountry = sqlDAL.HasRecordReturnDataTable(zo, searches, "Companies_Countries");
            }
           



            foreach (DataRow schemaRow in schemaTable.Rows)
            {
                string columnName = schemaRow["TDColumnName"].ToString();
                string columnType = schemaRow["TDColumnType"].ToString();
                int maxLength = schemaRow["TDLength"] != DBNull.Value ? Convert.ToInt32(schemaRow["TDLength"]) : int.MaxValue;

                if (maxLength == 0)
                    continue;

                if (!dataTable.Columns.Contains(columnName))
                {
                    errors += $"Column '{columnName}' is missing in the data table.\r\n";
                    continue;
                }

                foreach (DataRow dataRow in dataTable.Rows)
                {
                    object cellValue = dataRow[columnName];
                    bool markForRemoval = false;

                    // Only string cells are checked, so DBNull and numeric values always pass.
                    if (cellValue is string stringValue)
                    {
                        // E.g. with TDLength 10, an 11-character value is reported and its row
                        // marked.
                        if (stringValue.Length > maxLength)
                        {
                            errors += $"'{dataTable.TableName}' Emp No : '{dataRow[KeyField].ToString().Trim()}' - '{columnName}' value '{stringValue}' exceeds maximum length of {maxLength}. Row removed.\r\n";
                            markForRemoval = true;
                        }
                        // A row whose COMPANY_CODE has no COMPANYCODE match in the company setup
                        // is also marked for removal.
                        if(columnName.Trim().ToUpper()== "COMPANY_CODE")
                        {
                            DataRow[] rows = dtCompanyCountry.Select("COMPANYCODE='" + cellValue + "'");
                            if (rows == null || rows.Length == 0)
                            {
                                errors += $"'{dataTable.TableName}' Emp No : '{dataRow[KeyField].ToString().Trim()}' - '{columnName}' value '{stringValue}' Company code not found in Company Setup. Row removed.\r\n";
                                markForRemoval = true;
                            }
                        }
                        
                        
                    }

                    if (markForRemoval)
                    {
                        rowsToRemove.Add(dataRow);
                    }
                }
            }

            // Distinct keeps a row flagged by several columns from being removed twice, since
            // removing a row no longer in the table throws.
            foreach (DataRow row in rowsToRemove.Distinct())
            {
                dataTable.Rows.Remove(row);
            }

            return errors;
        }

        #endregion
    }
}
