/*
 * Runs one API import batch inside a single database transaction on the shared connection zo.
 * TemplateName selects a validator that marks bad rows through IMPORT_STATUS and IMPORT_MESSAGE.
 * Rows that fail are moved into side tables at each stage, so customer-specific renumbering and
 * reactivation, and then the generic save in ImportApiStandard, only see rows that are still
 * pending. ValidateCodeApiNew is the validator for master codes. It flags codes repeated within a
 * category, empty required fields and over-long ESS codes, and rethrows to the caller's catch,
 * which rolls back the transaction.
 */
using System.Collections.Generic;
using System.Data;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.ePayroll.BO;
using System;
using System.Web.Script.Serialization;
using System.Linq;
using Newtonsoft.Json;
using EpayrollServiceLibrary;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class ExportImportBAL : BaseBAL, IExportImportBAL, IDisposable
    {
        /// <summary>
        /// Validates one API import batch, saves the rows that pass inside a single transaction,
        /// and returns every row with IMPORT_STATUS and IMPORT_MESSAGE set. The result table holds
        /// the saved rows first, then the rows that failed validation, then the BELBENIX
        /// reactivation rows, then the RALDEVAN renumber or reactivate failures. If anything
        /// throws, the whole transaction is rolled back and every input row is returned as Fail
        /// with the exception message.
        /// </summary>
        public DataSet ProcessImportFromAPIStandard(DataSet ds, string TemplateName, AccessToken access, DataTable dtCustomHeader = null)
        {
            // The same token opens the connection here and is later passed to ImportApiStandard
            // and InsertEmpAllowance.
            Lorrerex.DbUtil.DbToken token = MiscBAL.initsqlserverDbToken(access);
            // This value comes from the caller's access token, while pheader.CUSTOMIZE_COMPANY is
            // read from the setup table. The RALDEVAN branch and the validators use this one, and
            // the BELBENIX branch uses the setup value.
            string customCompany = access.Customize_Company;
            DataSet retDs = new DataSet();
            // OpenDB must run before TransBegin. Every DAL call below receives zo, so all reads
            // and writes share this transaction until the commit or rollback at the end.
            OpenDB(token);
            zo.TransBegin();

           // EmployeeBAL is built on the same zo, so renumbering, reactivation and allowance
           // inserts join this transaction and roll back with it.
           EmployeeBAL employeeBAL = new EmployeeBAL(zo);
            // This stays null until validation has finished. An exception before that point makes
            // the catch fall back to ds.Tables[0].
            DataTable dtInput = null;
            try
            {
                PHeader pheader = new PHeader();
                TDetailDAL tdDal = new TDetailDAL();
                // A copy of the caller's header table is used, so any change made to it during
                // validation does not reach the caller's table.
                DataTable importExcelHeader = dtCustomHeader == null ? tdDal.GetColumnsByTemplateName(TemplateName, zo) : dtCustomHeader.Copy();
                ESETUP0DAL eSetupDAL = new ESETUP0DAL();
                string sourceData = "";
                // This is the caller's own first table, not a copy. Validators receive it by ref,
                // and the row deletions below act on it directly.
                DataTable dt = ds.Tables[0];
                pheader.COUNTRY = "SINGAPORE";
                pheader.CUSTOMIZE_COMPANY = eSetupDAL.GetValueByParameterAndCategory("ePayroll", "customize_company",zo);
                // Builds a six-character year-month value: month 3 pads to "03" and month 11 stays
                // "11", so the year is followed by two digits.
                pheader.PERIOD = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString().PadLeft(2, '0');
                pheader.PROJECT_START_YEAR = eSetupDAL.GetValueByParameterAndCategory("ePayroll", "ent_start_year",zo);
                pheader.CYCLE = "E";

                // These are separate if blocks and each template name matches only one of them. A
                // name matched by none runs no validator and leaves sourceData empty.
                if (TemplateName.Equals("APIMASTERCODE"))
                {
                    sourceData = "CODE";
                    ValidateCodeApiNew(pheader, ref dt, importExcelHeader);
                }

                if (TemplateName == "APIEMPLOYEE" || TemplateName == "API_EmployeeDetails")
                {
                    // For the employee templates, a caller-supplied header table named "Addresses"
                    // sends the batch to address validation instead of employee validation.
                    if (dtCustomHeader != null && dtCustomHeader.TableName == "Addresses")
                    {
                        sourceData = "ADDRESSES";
                        ValidateAddressApiNew(pheader, ref dt, importExcelHeader, zo, TemplateName);
                    }
                    else
                    {
                        sourceData = "EMPLOYEE";
                        ValidateImportEmployeeApiNew(pheader, ref dt, importExcelHeader, pheader.COUNTRY, zo, customCompany);

                    }
                }
                if (TemplateName == "APICAREER")
                {
                    sourceData = "EMP_PROS";
                    ValidateEmpProsApiNew(pheader, ref dt, importExcelHeader, zo, customCompany);
                }

                if (TemplateName == "APIEMPALLOWANCE")
                {
                    sourceData = "EMP_ALW";
                    ValidateEmpAlwApiNew(pheader, ref dt, importExcelHeader, zo);
                }

                if (TemplateName == "APIADDRESS")
                {
                    sourceData = "ADDRESSES";
                    ValidateAddressApiNew(pheader, ref dt, importExcelHeader, zo, TemplateName);
                }

                if (TemplateName == "APIFREEFIELD")
                {
                    sourceData = "EMPMISC";
                    ValidateEmpMiscApi(pheader, ref dt, importExcelHeader, zo);
                }

                if (TemplateName == "API_PAYROLLIMPORT")
                {
                    sourceData = "TABLE_REF_API";
                    ValidateTableRefApi(pheader, ref dt, zo);
                }

                // The snapshot is taken after validation, so it includes the validators' marks and
                // any columns they added. The catch overwrites the statuses anyway.
                dtInput = dt.Copy();

                // Clone copies the schema only. The table then collects the validation failures so
                // they can be appended to the result later.
                DataTable dtValidateImportData = dt.Clone();

                if (dt != null && dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        if (dr["IMPORT_STATUS"].ToString() == "Fail")
                        {
                            dtValidateImportData.ImportRow(dr);
                        }
                    }
                }

                // Walks backwards because Delete on a row in the Added state removes it from the
                // collection at once, which would shift later indexes.
                for (int i = dt.Rows.Count - 1; i >= 0; i--)
                {
                    DataRow dr = dt.Rows[i];
                    if (dr["IMPORT_STATUS"].ToString() == "Fail")
                    {
                        dr.Delete();
                    }
                }

                // AcceptChanges physically removes the rows marked deleted, so Rows.Count and the
                // later loops see only rows that passed validation.
                dt.AcceptChanges();
                
                // Holds RALDEVAN rows whose renumber or reactivation failed. It has the same
                // columns as dt so it can be merged back at the end.
                DataTable dtDupReactivateImportData = dt.Clone();

                // Renumbering and reactivation for RALDEVAN run only on rows that passed
                // validation, and only for the API_EmployeeDetails template on the EMPLOYEE table.
                if (dt.Rows.Count > 0 && TemplateName == "API_EmployeeDetails" && access.Customize_Company.ToUpper() == "RALDEVAN" && dt.TableName.ToUpper()== "EMPLOYEE")
                {
                    EmployeeDAL empDAL = new EmployeeDAL();
                    EmployeeProgressionDAL empProDAL = new EmployeeProgressionDAL();
                    SQLDAL sqlDal = new SQLDAL();
                    foreach (DataRow dr in dt.Rows)
                    {
                        Employee emp = new Employee();
                        emp.No = dr["EMP_NO"].ToString().Trim(); // This is the latest New Emp No or current Emp No
                        emp.OldNo = dr["OLD_EMP_NO"].ToString().Trim(); // This is the Old Emp No
                        string strReactivateValidateMsg = string.Empty;
                        // Reads the old employee number currently stored for the row's EMP_NO, so
                        // the rename can be skipped when it is already recorded.
                        string latestOldNo = empDAL.GetOldEmpNobyEmpNo(emp, zo);
                        // Renames only when OLD_EMP_NO is given and differs from the stored value.
                        // For example, row EMP_NO "B2" with OLD_EMP_NO "A1" renames when the
                        // stored old number is empty. If the stored value is already "A1", the
                        // same row imported again is not renamed a second time.
                        bool updateEmpNo = !string.IsNullOrEmpty(emp.OldNo) && latestOldNo != emp.OldNo;

                        if (updateEmpNo)
                        {
                            emp.Period.Value = pheader.PERIOD;
                            emp.Cycle.Code = pheader.CYCLE;
                            try
                            {
                                // Return value 2 means the new number already exists and 1 means a
                                // general failure. Any other value is treated as success. The
                                // per-row catch keeps one failure from aborting the rest of the
                                // batch.
                                int changedEmp = employeeBAL.ChangeEmployeeID(emp, access);
                                if (changedEmp == 2)
                                    strReactivateValidateMsg = "Duplicated new employee number. Please try another new employee number.";
                                else if (changedEmp == 1)
                                    strReactivateValidateMsg = "Something wrong with change employee. Please contact Administrator.";
                            }
                            catch (Exception ce)
                            {
                                strReactivateValidateMsg = "System error message : " + ce.Message;
                            }
                        }

                        // Looks up termination fields under emp.No, which after a successful
                        // rename is the new number.
                        DataTable dtValidateTerminated = sqlDal.GetDataBy(zo, new string[] { "TERMINATION_STATUS",
                                        "TERMINATION_DATE" },
                                        new List<SearchBy>() {
                                        new SearchBy("EMP_NO", emp.No, "EMPLOYEE") } , "EMPLOYEE");

                        // Reactivates only when the employee exists, is not "AC", has a stored
                        // termination date, and the incoming row has an empty TERMINATION_DATE. So
                        // a row that still carries a termination date leaves the employee
                        // terminated.
                        bool reactivateEmp = dtValidateTerminated.Rows.Count > 0 && dtValidateTerminated.Rows[0]["TERMINATION_STATUS"].ToString().Trim() != "AC" && dtValidateTerminated.Rows[0]["TERMINATION_DATE"] != DBNull.Value
                            && string.IsNullOrEmpty(dr["TERMINATION_DATE"].ToString());

                        if (reactivateEmp)
                        {
                            EmployeeProgression ep = new EmployeeProgression();
                            Profile pf = new Profile();
                            try
                            {

                                // A missing HIRED_DATE falls back to default(DateTime), whose year
                                // and month then feed the pay-group period and the progression
                                // dates.
                                DateTime dtHiredDate = dr["HIRED_DATE"] == DBNull.Value ? default(DateTime) : Convert.ToDateTime(dr["HIRED_DATE"].ToString());

                                pf.Code = "DEFAULT";
                                pf.Country.Name = "SINGAPORE";

                                // Reactivate Employee Master Information
                                ep.Employee.Esetup0.LoginCountry = "SINGAPORE";
                                // The latest progression record for the employee is loaded.
                                // LoadCareerByAutoID then fills ep, and its organisation fields
                                // are copied onto emp below.
                                ep.AutoID = empProDAL.GetLastIDByEmpNo(emp, zo);
                                employeeBAL.LoadCareerByAutoID(ref ep, pf, access); //Final Career Details

                                emp.Progression = ep;

                                emp.Lastupdate_date = DateTime.Now;
                                emp.Reason = "Reactivate from Import API."; //Import Reactivate Reason
                                emp.Hireddate = dtHiredDate; //Hired Date

                                // Pay-group period is the hire year followed by the two-digit hire
                                // month, for example month 7 gives the suffix "07".
                                emp.PayGroup.Period.Value = dtHiredDate.Year.ToString() + dtHiredDate.Month.ToString().PadLeft(2, '0');
                                emp.PayGroup.Period.Year = dtHiredDate.Year.ToString();
                                // A null PAY_GROUP falls back to "STD". A non-null value is
                                // trimmed and used as given.
                                emp.PayGroup.Code = dr["PAY_GROUP"] != DBNull.Value ? dr["PAY_GROUP"].ToString().Trim() : "STD";

                                emp.Period.Value = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString().PadLeft(2, '0');
                                emp.Cycle.sCycle = "E";

                                // Only Master Informaton copy to current career
                                emp.JobGrade.Value = emp.Progression.Employee.JobGrade.Value;
                                emp.Category.Value = emp.Progression.Employee.Category.Value;
                                emp.Occupation.Value = emp.Progression.Employee.Occupation.Value;
                                emp.Grade.Value = emp.Progression.Employee.Grade.Value;
                                emp.Classification.Value = emp.Progression.Employee.Classification.Value;
                                emp.Company.Code = dr["COMPANY_CODE"] != DBNull.Value ? dr["COMPANY_CODE"].ToString().Trim() : "";
                                emp.Section.Value = emp.Progression.Employee.Section.Value;
                                emp.Division.Value = emp.Progression.Employee.Division.Value;
                                emp.CostCenter.Value = emp.Progression.Employee.CostCenter.Value;
                                emp.Department.Value = emp.Progression.Employee.Department.Value;

                                // The rejoin progression is dated at the hire date, both as the
                                // progression date and as the pay-effective date.
                                emp.Progression.Code = "REJOIN"; // Hardcode Reactivated
                                emp.Progression.ProgressionDate = dtHiredDate;
                                emp.Progression.PayeffectiveDate = dtHiredDate;
                                emp.Progression.LastupdateDate = DateTime.Now;

                                emp.Employment.Employee.No = emp.No;
                                emp.Employment.Employment_status = "AC"; // Hardcode

                                employeeBAL.ReactivateResignedStaff(emp, access);
                            }
                            catch (Exception re)
                            {
                                // The failure is recorded on the row rather than rethrown, so the
                                // transaction goes on with the other rows.
                                strReactivateValidateMsg = "Failed to reactivate employee from import." + re.Message;
                            }
                        }

                        // Reactivation is still tried after a rename failure. A reactivation
                        // failure replaces the rename message, while a successful reactivation
                        // leaves the rename message in place.
                        if (!string.IsNullOrEmpty(strReactivateValidateMsg))
                        {
                            dr["IMPORT_STATUS"] = "Fail";
                            dr["IMPORT_MESSAGE"] = strReactivateValidateMsg;
                        }

                    }

                    //Remove the Change Employee ID Validation Fail Records and Append To Error List
                    for (int i = dt.Rows.Count - 1; i >= 0; i--)
                    {
                        DataRow dr = dt.Rows[i];
                        if (dr["IMPORT_STATUS"].ToString() == "Fail")
                        {
                            // The row is copied before Delete so its current values and its Fail
                            // status are copied as they are.
                            dtDupReactivateImportData.ImportRow(dr);
                            dr.Delete();
                        }
                    }

                    dt.AcceptChanges();

                }

                // Holds BELBENIX rows that were resolved by reactivation, either Success or Fail,
                // so they skip the generic save but still appear in the result.
                DataTable dtReactivateImportData = dt.Clone();

                //Customized to reactivate inactive employee
                if (dt.Rows.Count > 0 && pheader.CUSTOMIZE_COMPANY == "BELBENIX")
                {
                    // Runs only for batches validated as EMPLOYEE that carry NEW_IC. Employee
                    // templates routed to address validation have sourceData "ADDRESSES" and skip
                    // it.
                    if (dt.Columns.Contains("NEW_IC") && sourceData == "EMPLOYEE")
                    {
                        EmployeeDAL empDAL = new EmployeeDAL();
                        foreach (DataRow dr in dt.Rows)
                        {
                            string empNo = dr.Field<string>("EMP_NO").Trim();
                            // Here an EMP_NO already in the database is reported as a duplicate
                            // rather than treated as an update.
                            int existEmpNoLength = empDAL.ExistEmpNo(empNo, zo);
                            if(existEmpNoLength>0)
                            {
                                dr["IMPORT_STATUS"] = "Fail";
                                dr["IMPORT_MESSAGE"] = "Duplicate Employee ID found.";
                                dtReactivateImportData.ImportRow(dr);
                                continue;
                            }

                            Employee emp = new Employee
                            {
                                Nric = dr["NEW_IC"].ToString().Trim(),
                            };

                            // When no existing employee shares the NRIC, the row keeps an empty
                            // status and goes on to the generic save as a new employee.
                            DataSet nricCheckDs = employeeBAL.CheckDuplicateNric(emp, access);
                            bool isReactivateEligible = true;

                            if (nricCheckDs.Tables[0] != null && nricCheckDs.Tables[0].Rows.Count > 0)
                            {
                                // Any active employee with the same NRIC blocks reactivation, so
                                // only an NRIC held by inactive records can be reused.
                                DataTable dtActiveEmployeeByNRIC = empDAL.GetActiveEmployeeByNRIC(emp.Nric, zo);
                                if (dtActiveEmployeeByNRIC != null && dtActiveEmployeeByNRIC.Rows.Count > 0)
                                    isReactivateEligible=false;

                                if (isReactivateEligible)
                                {
                                    // The first matching record's EMP_NO is the one reactivated
                                    // from this row's data. Only the exact string "Success" counts
                                    // as success; any other result becomes the message.
                                    string existEmpNo = nricCheckDs.Tables[0].Rows[0].Field<string>("EMP_NO");
                                    string reactivateResult = string.Empty;
                                    reactivateResult = HNFReactivateEmployeeMasterAPI(dr, existEmpNo, access);

                                    if (reactivateResult == "Success")
                                    {
                                        // A reactivation is reported as Success with message
                                        // "Update", the same wording used for updated rows.
                                        dr["IMPORT_STATUS"] = "Success";
                                        dr["IMPORT_MESSAGE"] = "Update";
                                        dtReactivateImportData.ImportRow(dr);
                                    }
                                    else
                                    {
                                        dr["IMPORT_STATUS"] = "Fail";
                                        dr["IMPORT_MESSAGE"] = reactivateResult;
                                        dtReactivateImportData.ImportRow(dr);
                                    }
                                }
                                else
                                {
                                    dr["IMPORT_STATUS"] = "Fail";
                                    dr["IMPORT_MESSAGE"] = "Found existing active staff with same NRIC/FIN!";
                                    dtReactivateImportData.ImportRow(dr);
                                }
                            }
                        }

                        // Removes both Success and Fail rows, so only rows with no NRIC match,
                        // whose status is still blank, reach ImportApiStandard.
                        for (int i = dt.Rows.Count - 1; i >= 0; i--)
                        {
                            DataRow dr = dt.Rows[i];
                            if (dr["IMPORT_STATUS"].ToString() == "Success" || dr["IMPORT_STATUS"].ToString() == "Fail")
                            {
                                dr.Delete();
                            }
                        }

                        dt.AcceptChanges();
                    }

                }
                
                if (dt.Rows.Count > 0)
                {
                    DataTable dtEmpCareer = new DataTable();
                    List<string> Selectedlst = new List<string>();

                    // TENURE_SERV and EXPIRY_DATE are split into dtEmpCareer, keyed by EMP_NO, and
                    // removed from dt before the generic save. They are written to EMPLOYMT
                    // separately below and added back to dt afterwards.
                    if (dt.Columns.Contains("TENURE_SERV") || dt.Columns.Contains("EXPIRY_DATE"))
                    {
                        Selectedlst.Add("EMP_NO");
                        if (dt.Columns.Contains("TENURE_SERV"))
                        {
                            Selectedlst.Add("TENURE_SERV");
                        }
                        if (dt.Columns.Contains("EXPIRY_DATE"))
                        {
                            Selectedlst.Add("EXPIRY_DATE");
                        }
                        DataView viewWithSelectedColumns = new DataView(dt);
                        // ToTable with distinct set to false keeps one row per input row, so
                        // repeated EMP_NO values are kept. The later lookups use the first match.
                        dtEmpCareer = viewWithSelectedColumns.ToTable("Selected", false, Selectedlst.ToArray());

                        if (dt.Columns.Contains("TENURE_SERV"))
                        {
                            dt.Columns.Remove("TENURE_SERV");
                        }
                        if (dt.Columns.Contains("EXPIRY_DATE"))
                        {
                            dt.Columns.Remove("EXPIRY_DATE");
                        }

                        dt.AcceptChanges();
                    }

                    string strTotalMessage = string.Empty;
                    // ImportApiStandard saves the rows and marks each one. strTotalMessage returns
                    // a batch-level message that is used for any row it left unmarked.
                    ImportApiStandard(pheader, ref dt, ref strTotalMessage, importExcelHeader, sourceData, zo, AccessTokenConvert(access), token);

                    foreach (DataRow dr in dt.Rows)
                    {
                        string strEmpNo = string.Empty;
                        if (dt.Columns.Contains("EMP_NO")) 
                            strEmpNo = dr["EMP_NO"].ToString().Trim();
                        string strImportStatus = dr["IMPORT_STATUS"].ToString();
                        string strImportMessage = dr["IMPORT_MESSAGE"].ToString();
                        // A row with both status and message empty was not handled by the save, so
                        // it is failed with the batch-level message.
                        if (strImportStatus == "" && strImportMessage == "")
                        {
                            dr["IMPORT_STATUS"] = "Fail";
                            dr["IMPORT_MESSAGE"] = strTotalMessage;
                        }
                        else
                        {
                            // For allowance imports, each inserted row is also passed to
                            // InsertEmpAllowance. A blank AMT or a missing or empty
                            // REPAYMENT_TIMES becomes 0, and the dates are set only when present
                            // and non-empty.
                            if (strImportMessage == "Insert")
                            {
                                if (sourceData == "EMP_ALW")
                                {
                                    Employee emp = new Employee
                                    {
                                        No = strEmpNo,
                                    };

                                    emp.Allow_code = dr["ALLOW_CODE"].ToString().Trim();
                                    if (dt.Columns.Contains("EFFDATE") && dr["EFFDATE"] != DBNull.Value && dr["EFFDATE"].ToString() != string.Empty)
                                        emp.EffDate = Convert.ToDateTime(dr["EFFDATE"]);
                                    if (dt.Columns.Contains("STARTDATE") && dr["STARTDATE"] != DBNull.Value && dr["STARTDATE"].ToString() != string.Empty)
                                        emp.StartDate = Convert.ToDateTime(dr["STARTDATE"]);
                                    if (dt.Columns.Contains("ENDDATE") && dr["ENDDATE"] != DBNull.Value && dr["ENDDATE"].ToString() != string.Empty)
                                        emp.EndDate = Convert.ToDateTime(dr["ENDDATE"]);
                                    if (dt.Columns.Contains("REPAYMENT_TIMES") && dr["REPAYMENT_TIMES"] != DBNull.Value && dr["REPAYMENT_TIMES"].ToString() != string.Empty)
                                        emp.RepaymentTime = Convert.ToDouble(dr["REPAYMENT_TIMES"]);
                                    else
                                        emp.RepaymentTime = 0;
                                    emp.Is_paymonthly = dr["IS_PAY_MONTHLY"].ToString().Trim();
                                    emp.Amt = !string.IsNullOrEmpty(dr["AMT"].ToString().Trim()) ? Convert.ToDouble(dr["AMT"]) : 0;

                                    employeeBAL.InsertEmpAllowance(emp, access,token);
                                }
                            }

                            // The career update runs only for saved rows and only while the
                            // transaction object is still present on zo.
                            if (strImportStatus == "Success" && zo.dbTrans != null)
                            {
                                if (dtEmpCareer != null && dtEmpCareer.Rows.Count > 0)
                                {
                                    // The message is cleared so that it receives only the EMPLOYMT
                                    // update's error text.
                                    strImportMessage = string.Empty;
                                    string[] rValue = new string[3];

                                    // Only slots 0 and 1 are filled, with EMP_NO and ID. The
                                    // remaining slots stay null.
                                    string[] EMPLOYMT_UpdateKey = new string[5];
                                    string[] EMPLOYMT_UpdateKeyValue = new string[5];

                                    DataRow[] dtEmptSelect = dtEmpCareer.Select("EMP_NO = '" + strEmpNo + "'");

                                    if (dtEmptSelect.Length > 0)
                                    {
                                        EMPLOYMT_UpdateKey[0] = "EMP_NO";
                                        EMPLOYMT_UpdateKeyValue[0] = strEmpNo;

                                        EmploymentDAL empDal = new EmploymentDAL();

                                        Employment emp = new Employment();
                                        emp.Employee.No = strEmpNo;

                                        // The ID of the latest employment record by effective date
                                        // is added to the update key, together with EMP_NO.
                                        int ID = empDal.LoadLatestRecordByEffectiveDate(emp, zo);

                                        EMPLOYMT_UpdateKey[1] = "ID";
                                        EMPLOYMT_UpdateKeyValue[1] = ID.ToString();

                                        // 'U' updates EMPLOYMT with the columns of dtEmpCareer,
                                        // which are EMP_NO plus whichever of TENURE_SERV and
                                        // EXPIRY_DATE were sent. A false result fails the row with
                                        // the returned message.
                                        bool emptUpdateStatus = ConstructSqlStatementFromDataRowAndInsertUpdate(ref strImportMessage,
                                        dtEmpCareer.Columns,
                                        'U',
                                        "EMPLOYMT",
                                         EMPLOYMT_UpdateKey,
                                        EMPLOYMT_UpdateKeyValue,
                                        rValue,
                                        dtEmptSelect[0]
                                        );
                                        if (!emptUpdateStatus)
                                        {
                                            dr["IMPORT_STATUS"] = "Fail";
                                            dr["IMPORT_MESSAGE"] = strImportMessage;
                                        }
                                    }
                                }
                            }

                        }
                    }

                    // The split-off columns are added back with their original types and filled by
                    // EMP_NO, so the returned rows still show the values that were sent.
                    if (dtEmpCareer.Rows.Count > 0)
                    {
                        foreach (string Selectedlstrow in Selectedlst)
                        {
                            if (Selectedlstrow == "EMP_NO")
                                continue;

                            dt.Columns.Add(Selectedlstrow, dtEmpCareer.Columns[Selectedlstrow].DataType);

                            foreach (DataRow dr in dt.Rows)
                            {
                                string EMP_NO = dr["EMP_NO"].ToString().Trim();
                                DataRow[] dtNEmpCareer = dtEmpCareer.Select("EMP_NO='" + EMP_NO + "'");
                                if (dtNEmpCareer.Length > 0)
                                    dr[Selectedlstrow] = dtNEmpCareer[0][Selectedlstrow];
                            }
                        }
                        dt.AcceptChanges();
                    }
                }
                // ToTable creates a new table that belongs to no DataSet. The caller's table
                // belongs to ds and could not be added to retDs, because a table can belong to
                // only one DataSet.
                dt = dt.DefaultView.ToTable();
                dtValidateImportData = dtValidateImportData.DefaultView.ToTable();
                dtReactivateImportData = dtReactivateImportData.DefaultView.ToTable();
                dtDupReactivateImportData = dtDupReactivateImportData.DefaultView.ToTable();

                // These tables have no primary key, so Merge appends rows. Columns that exist only
                // in a side table are added to dt.
                dt.Merge(dtValidateImportData);
                dt.AcceptChanges();
                dt.Merge(dtReactivateImportData);
                dt.AcceptChanges();
                dt.Merge(dtDupReactivateImportData);
                dt.AcceptChanges();
                retDs.Tables.Add(dt);
                
                // The commit happens only after every stage, including the separate allowance and
                // EMPLOYMT writes, has finished without an exception.
                zo.TransCommit();
            }
            catch (Exception ex)
            {
                zo.TransRollback();
                Log("Failed ProcessImportFromAPIStandar.", ex);
                // A copy of the input taken before any row was removed is returned, not dt, so rows
                // that were already removed during processing are reported too.
                DataTable dtEx = dtInput ?? ds.Tables[0];
                // Every row is failed with the same exception text, because the rollback undid
                // whatever had been saved.
                foreach (DataRow dr in dtEx.Rows)
                {
                    dr["IMPORT_STATUS"] = "Fail";
                    dr["IMPORT_MESSAGE"] = ex.Message;
                }
                // Merge copies the rows into retDs instead of adding the table, so this works even
                // though dtEx may be the caller's table owned by ds.
                retDs.Merge(dtEx);
            }

           CloseDB();
            return retDs;
        }

        /// <summary>
        /// Marks rows of a master-code import as Fail in three passes: codes repeated within a
        /// category, then empty CODE, CATEGORY or DESC, then ESS codes longer than two characters.
        /// Later passes skip rows that have already failed, so each failed row keeps the first
        /// message it received. The repeated-code pass runs only when CODE, CATEGORY and DESC
        /// columns are all present.
        /// </summary>
        protected void ValidateCodeApiNew(PHeader pheader, ref DataTable importData, DataTable importExcelHeader)
        {
            string sRet = string.Empty;
            ERROR_OBJ errObj = new ERROR_OBJ();

            string ErrorMessage = string.Empty;

            string fieldName = string.Empty;
            string fieldValue = string.Empty;
            string empNo = string.Empty;
            int j = 0;
            Search search = new Search();

            List<Search> lstSearch = new List<Search>();

            try
            {
                CodeDAL DAL = new CodeDAL();

                if (importData.Columns.Contains("CODE") && importData.Columns.Contains("CATEGORY") && importData.Columns.Contains("DESC"))
                {
                    // The copy keeps only CODE, CATEGORY and DESC. Columns are removed from the
                    // end backwards so the indexes stay valid as they go.
                    DataTable cloneDt = importData.Copy();

                    for (int col = cloneDt.Columns.Count - 1; col >= 0; col--)
                    {
                        if (cloneDt.Columns[col].ColumnName != "CODE" && cloneDt.Columns[col].ColumnName != "CATEGORY" && cloneDt.Columns[col].ColumnName != "DESC")
                        {
                            cloneDt.Columns.Remove(cloneDt.Columns[col].ColumnName);
                        }
                    }
                    
                    if (cloneDt != null && cloneDt.Rows.Count > 0)
                    {
                        // Categories are trimmed before the distinct step, which is
                        // case-sensitive, so "ABC" and " ABC " count as one category while "abc"
                        // counts as another.
                        string[] DistinctCategory = importData.AsEnumerable().Select(x => x["CATEGORY"].ToString().Trim()).Distinct().ToArray();

                        if (DistinctCategory != null && DistinctCategory.Count() > 0)
                        {
                            for (int c = 0; c < DistinctCategory.Count(); c++)
                            {

                                // The category value is quoted for the filter expression and
                                // compared against the trimmed CATEGORY.
                                DataRow[] selectedCategoryRows = cloneDt.Select("TRIM(CATEGORY) = '" + DistinctCategory[c].Replace("'", "''") + "'");
                                // CopyToDataTable throws on an empty array, hence the length check
                                // before it.
                                DataTable cloneDtSelectedCategory = selectedCategoryRows.Length > 0 ? selectedCategoryRows.CopyToDataTable() : null;

                                if (cloneDtSelectedCategory != null && cloneDtSelectedCategory.Rows.Count > 0)
                                {
                                    // CODE values are grouped exactly as stored, untrimmed and
                                    // case-sensitive. For example, codes "A1", "A1" and "B2" in
                                    // one category give ["A1"]; "A1" and "A1 " are not duplicates.
                                    List<string> lstDuplicates = cloneDtSelectedCategory.AsEnumerable().Select(dr => dr.Field<string>("CODE"))
                                                   .GroupBy(x => x)
                                                   .Where(g => g.Count() > 1)
                                                   .Select(g => g.Key).ToList();

                                    if (lstDuplicates != null && lstDuplicates.Count() > 0)
                                    {
                                        foreach (string duplicateCode in lstDuplicates)
                                        {
                                            // Every occurrence is marked, not just the later ones,
                                            // so no copy of a repeated code is saved.
                                            DataRow[] rowsDuplicated = importData.Select("CODE='" + duplicateCode + "' AND TRIM(CATEGORY)='" + DistinctCategory[c].Replace("'", "''") + "'");
                                            for (int i = 0; i < rowsDuplicated.Count(); i++)
                                            {
                                                rowsDuplicated[i]["IMPORT_STATUS"] = "Fail";
                                                rowsDuplicated[i]["IMPORT_MESSAGE"] = "Duplicate code found in import data.";
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                for (int i = 0; i < importData.Rows.Count; i++)
                {
                    ErrorMessage = string.Empty;
                    if (importData.Rows[i]["IMPORT_STATUS"].ToString() == "Fail")
                        continue;

                    lstSearch = new List<Search>();
                    search = new Search();

                    #region null or empty
                    if (importData.Rows[i]["IMPORT_STATUS"].ToString().Trim() == "Fail")
                        continue;

                    for (int imICol = 0; imICol < importData.Columns.Count; imICol++)
                    {
                        // Renames the table's own columns to trimmed upper case, so the names such
                        // as "CODE" match in the checks below and in the ESS pass.
                        importData.Columns[imICol].ColumnName = importData.Columns[imICol].ColumnName.Trim().ToUpper();
                        j = imICol;

                        fieldName = importData.Columns[imICol].ColumnName.ToString().Trim().ToUpper();

                        if (fieldName == "IMPORT_STATUS" || fieldName == "IMPORT_MESSAGE")
                            continue;

                        if (importExcelHeader != null && importExcelHeader.Rows.Count > 0)
                        {
                            DataRow[] drFIndColumns = importExcelHeader.Select("TDExternalColumnName = '" + fieldName + "'");
                            if (drFIndColumns != null && drFIndColumns.Length > 0)
                                j = importExcelHeader.Rows.IndexOf(drFIndColumns[0]);
                        }

                        if (fieldName == "CODE")
                        {
                            if (importData.Rows[i][imICol].ToString().Trim() == string.Empty)
                            {
                                // Messages are added with line breaks, so one row can report
                                // several empty fields together.
                                ErrorMessage += "Code  cannot be empty.\r\n";
                            }
                        }

                        if (fieldName == "CATEGORY")
                        {
                            if (importData.Rows[i][imICol].ToString().Trim() == string.Empty)
                            {
                                ErrorMessage += "Category  cannot be empty.\r\n";
                            }
                        }

                        if (fieldName == "DESC")
                        {
                            if (importData.Rows[i][imICol].ToString().Trim() == string.Empty)
                            {
                                ErrorMessage += "Desciption  cannot be empty.\r\n";
                            }
                        }

                    }

                    if (ErrorMessage != string.Empty)
                    {
                        importData.Rows[i]["IMPORT_STATUS"] = "Fail";
                        importData.Rows[i]["IMPORT_MESSAGE"] = ErrorMessage;
                        ErrorMessage = "";
                        continue;
                    }
                    #endregion
                }

                if (importData.Columns.Contains("CATEGORY") && importData.Columns.Contains("CODE"))
                {
                    for (int i = 0; i < importData.Rows.Count; i++)
                    {
                        if (importData.Rows[i]["IMPORT_STATUS"].ToString().Trim() != "Fail")
                        {
                            // Applies only when the trimmed CATEGORY is "ESS". The message line
                            // number is 1-based, so the row at index 4 is reported as "Line: 5".
                            if (importData.Rows[i]["CATEGORY"].ToString().Trim() == "ESS" && importData.Rows[i]["CODE"].ToString().Trim() != string.Empty && importData.Rows[i]["CODE"].ToString().Trim().Length > 2)
                            {
                                importData.Rows[i]["IMPORT_STATUS"] = "Fail";
                                importData.Rows[i]["IMPORT_MESSAGE"] = "\r\nLine: " + (i + 1).ToString() + " Employment status code should not more than 2 characters.[" + importData.Rows[i]["CODE"].ToString().Trim() + "]";
                            }
                        }
                    }
                }
            }
            catch (Exception el)
            {
                // The exception goes to the caller, whose catch rolls back the transaction and
                // fails every row.
                throw el;
            }
        }
    }
}
